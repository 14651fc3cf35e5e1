/*
 * Places a sprite reticle where the camera's view ray hits geometry and turns it to face
 * ParentTransform. It shows the sprite only when it is farther than MinDistanceFromBatman from
 * that transform.
 */
using UnityEngine;

public class BatarangReticle : MonoBehaviour
{
    public Transform ParentTransform;
    public float DistanceAboveSurface;
    public float MinDistanceFromBatman;

    public void Activate()
    {
        this.gameObject.transform.position = FindPosition();
        this.gameObject.transform.LookAt(ParentTransform);
    }

    // Update is called once per frame
    void Update()
    {
        this.gameObject.transform.position = FindPosition();
        this.gameObject.transform.LookAt(ParentTransform);

        SpriteRenderer ReticleSprite = this.gameObject.GetComponent<SpriteRenderer>();
        
        // At exactly the minimum distance neither branch runs, so the sprite keeps its previous
        // state.
        if (!ReticleSprite.enabled && Vector3.Distance(this.gameObject.transform.position, ParentTransform.position) > MinDistanceFromBatman)
        {
            ReticleSprite.enabled = true;
        }

        if (ReticleSprite.enabled && Vector3.Distance(this.gameObject.transform.position, ParentTransform.position) < MinDistanceFromBatman)
        {
            ReticleSprite.enabled = false;
        }
    }

    Vector3 FindPosition()
    {
        GameController gameController = Singleton<GameController>.Instance;

        Transform alpsHead = gameController.alpsHead;

        RaycastHit hit;

        if (Physics.Raycast(alpsHead.position, alpsHead.forward, out hit, 100f))
        {

            // Pulls the hit point back along the view ray, so the sprite sits DistanceAboveSurface
            // in front of the surface; with no hit within 100 units the world origin is used.
            return hit.point - (alpsHead.forward * DistanceAboveSurface);
        }
        else
        {
            return new Vector3(0, 0, 0);
        }

    }
}
