/*
 * An empty [Serializable] class with no fields or behavior.
 */
using UnityEngine;
using System;

[Serializable]
public class ToysSaveData {

}
