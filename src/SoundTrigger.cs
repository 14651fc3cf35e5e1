using UnityEngine;

/// <summary>
/// Plays a sound when entering its trigger area
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class SoundTrigger : CacheBehaviour {
  /// <summary>
  /// The sound to play when the trigger is entered
  /// </summary>
  [SerializeField]
  string TriggerSound = string.Empty;

  private void OnTriggerEnter(Collider InCollider) {
    // An unset or empty sound name plays nothing; any collider entering triggers it, with no
    // filtering by tag or layer.
    if (!string.IsNullOrEmpty(TriggerSound)) {
      // Passes this object's transform so the sound plays at the trigger's position.
      AudioManager.PlaySound(TriggerSound, transform);
    }
  }
}
