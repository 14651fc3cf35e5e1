using UnityEngine;


