using UnityEngine;

//A delegate for process functions passed into the control handler
public delegate void ButtonInteractDelegate();
