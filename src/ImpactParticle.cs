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
        transform.position += transform.forward;

        gameObject.transform.localScale = new Vector3( gameObject.transform.localScale.x * Random.Range( 0.2f, 1.0f ), gameObject.transform.localScale.y * Random.Range( 0.2f, 1.0f ), 1.0f);
    }

    private void SetHitIndicatorColor(Batarangable Other)
    { 
        if (Other != null)
        {
            if (Other.IsEnemy())
            {
                Color Color = EnemyHitParticleColor;
                GetComponent<SpriteRenderer>().color = new Color(Color.r, Color.g, Color.b);
                return;
            }
            else 
            {
                Color Color = InteractableHitParticleColor;
                GetComponent<SpriteRenderer>().color = new Color(Color.r, Color.g, Color.b);           
            }
        }
        else
        {
            Color Color = NeutralHitParticleColor;
            GetComponent<SpriteRenderer>().color = new Color(Color.r, Color.g, Color.b);
        }
    }
}
