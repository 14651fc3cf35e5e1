// Stand-in for the MeleeWeaponTrail asset (a trail mesh drawn behind a swung weapon): src only
// holds one in a serialized field, and nothing is drawn here.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
}
