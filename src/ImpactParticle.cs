/*
 * Tints a hit sprite by what was struck (enemy, any other target, or a null target for neutral,
 * always fully opaque), turns it toward the current camera and gives it a random size.
 */
using UnityEngine;

public class ImpactParticle : MonoBehaviour
{
    public Color EnemyHitParticleColor = default(Color);
    public Color InteractableHitParticleColor = default(Color);
    public Color NeutralHitParticleColor = default(Color);

    public void RegisterHit( Batarangable HitObject )
    {
        SetHitIndicatorColor(HitObject);

        transform.LookAt( Singleton<BatmanController>.Instance.GetCameraController().GetCurrentCamera().transform );
        // LookAt has just aimed forward at the camera, so this moves the sprite one world unit
        // closer to it.
        transform.position += transform.forward;

        // Each of x and y is multiplied by its own random factor from 0.2 to 1, so calling this
        // again shrinks the sprite further; z is set to 1.
        gameObject.transform.localScale = new Vector3( gameObject.transform.localScale.x * Random.Range( 0.2f, 1.0f ), gameObject.transform.localScale.y * Random.Range( 0.2f, 1.0f ), 1.0f);
    }

    private void SetHitIndicatorColor(Batarangable Other)
    { 
        if (Other != null)
        {
            if (Other.IsEnemy())
            {
                Color HitColor = EnemyHitParticleColor;
                GetComponent<SpriteRenderer>().color = new Color(HitColor.r, HitColor.g, HitColor.b);
                return;
            }
            else 
            {
                Color HitColor = InteractableHitParticleColor;
                GetComponent<SpriteRenderer>().color = new Color(HitColor.r, HitColor.g, HitColor.b);           
            }
        }
        else
        {
            Color HitColor = NeutralHitParticleColor;
            GetComponent<SpriteRenderer>().color = new Color(HitColor.r, HitColor.g, HitColor.b);
        }
    }
}
