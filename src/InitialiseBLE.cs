/*
 * On Awake, shows ToyBLE's on-screen GUI and sets its peripheral schema.
 */
using UnityEngine;

public class InitialiseBLE : MonoBehaviour
{
    void Awake()
    {
        ToyBLE tbl = ToyBLE.Instance;
        tbl.showgui = true;
        tbl.SetSchema(PeripheralSchema.ryansaber);
    }
}
