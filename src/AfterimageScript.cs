using UnityEngine;

/// <summary>
/// A trail image left behind a fighter: it drifts along direction (units per second), fades out
/// and is destroyed after its lifetime.
/// </summary>
public class AfterimageScript : MonoBehaviour
{
    public Vector3 direction;

    [SerializeField] float lifetime = 0.25f;
    float age;

    void Update()
    {
        transform.position += direction * Time.deltaTime;
        age += Time.deltaTime;

        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        Color c = sprite.color;
        sprite.color = new Color(c.r, c.g, c.b, Mathf.Clamp01(1f - age / lifetime));

        if (age >= lifetime)
        {
            Destroy(gameObject);
        }
    }
}
