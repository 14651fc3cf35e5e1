using UnityEngine;

/// <summary> This script handles any contact sounds required. The script can handle different types of
/// collisions as well as different sounds on a per collider basis.
/// </summary>
public class ContactEffects: MonoBehaviour {

	/// <summary>
	/// Which Unity message a sound group reacts to.
	/// </summary>
	public enum CollisionType{
		OnTriggerEnter = 0,
		OnCollisionEnter = 1
	}
	[System.Serializable]
	public class ContactSoundGroup{
		public enum Source{
			ThisTransform = 0,
			Loudspeaker = 1,
			ThatTransform = 2,
			ContactPoint = 3
		}
		public CollisionType type;
		public string sound;
		public string incomingTag;
		public PhysicMaterial incomingPhysicMaterial;
		public Source source;
		public float volumeOverride = 1;
	}
	public ContactSoundGroup[] soundGroups;
	private bool triggered;
	public bool mover;
	public bool triggerOnce = true;

    private void OnTriggerEnter(Collider otherCollider)
    {
        foreach (ContactSoundGroup csg in soundGroups)
        {
            if (csg.type == CollisionType.OnTriggerEnter)
            {
				// An empty tag matches every collider. A material matches by name, since the collider's
				// material is an instanced copy.
				if (otherCollider.tag == csg.incomingTag || csg.incomingTag == string.Empty || (csg.incomingPhysicMaterial != null && otherCollider.material.name.Contains(csg.incomingPhysicMaterial.name)))
                {
                    // Sounds in the first second are suppressed, which keeps objects settling at
                    // load from playing sounds.
                    if (Time.time > 1)
                    {
                        float volume = 1;

                        // A zero or negative override falls back to full volume; anything above 1
                        // is clamped to 1.
                        if (csg.volumeOverride > 0)
                        {
                            volume = csg.volumeOverride;
                        }

                        AudioManager.PlaySound(csg.sound, transform, Mathf.Clamp(volume, 0, 1));
                    }
                }
            }
        }
    }

	/// <summary>
	/// This method checks what type of collision occurs and then setups up the script for it
	/// </summary>
	/// <param name="collision">The collider object that was hit.</param>
    private void OnCollisionEnter(Collision collision)
    {
		foreach(ContactSoundGroup csg in soundGroups){
			if(csg.type == CollisionType.OnCollisionEnter){
				var playSound = false;
				// The other body moves: match on tag, or on a material name containing the
				// configured material's name, since runtime physics materials may carry a suffix.
				if(collision.rigidbody!= null){
					if(collision.collider.tag == csg.incomingTag || csg.incomingTag == string.Empty){
						playSound = true;
					}
					else if (collision.collider.material != null && csg.incomingPhysicMaterial != null && collision.collider.material.name.Contains(csg.incomingPhysicMaterial.name))
					{
						playSound = true;
					}
				}
				else if(GetComponent<Rigidbody>() != null){
					if (collision.collider.tag == csg.incomingTag || csg.incomingTag == string.Empty ||( csg.incomingPhysicMaterial != null && collision.collider.material.name.Contains(csg.incomingPhysicMaterial.name))){
						float volumeFactor = 1;
						if(csg.volumeOverride > 0)
						{
							volumeFactor = GetComponent<Rigidbody>().velocity.sqrMagnitude / Mathf.Pow(csg.volumeOverride, 2);
						}
						// With triggerOnce, only the first hit plays until EndDemoListener resets
						// the flag.
						if((!triggered && triggerOnce) || !triggerOnce){
							AudioManager.PlaySound(csg.sound, collision.transform, volumeFactor);
						}
						triggered = true;
					}
				}
				if(playSound){
					if((!triggered && triggerOnce) || !triggerOnce){
						PlayContactSoundFromCollider(collision, csg, collision.transform);
					}
					triggered = true;
				}
			}
		}
    }

	/// <summary>
	/// In charge of actually playing the sound from the whole process
	/// </summary>
	private void PlayContactSoundFromCollider(Collision collision, ContactSoundGroup csg, Transform contactTransform)
    {
        // Same one-second start-up guard as the trigger path.
        if (Time.time > 1 )
        {
            AudioManager.PlaySound(csg.sound, contactTransform);
        }
	}

	private void EndDemoListener(){
		triggered = false;
	}
}
