/*
 * Scatters dust by instantiating the dust prefab a set number of times at random points within
 * Radius of this object's position, and parents each copy to this object. Generate relies on the
 * transform cached in Awake.
 */
using UnityEngine;

public class RubbleGenerator : MonoBehaviour
{
    public GameObject SmallRubblePrefab;
    public GameObject MediumRubblePrefab;
    public GameObject DustPrefab;

    /// <summary>
    /// The transform component cache.
    /// </summary>
    private Transform myTransform;
    
    public int NumberOfRubbleParticles = 3;
    public int NumberOfDustParticles = 3;
    public float Radius = 0.5f;

    public void Generate()
    {
        // Spawn up some dust particles                
        for (int i = 0; i < NumberOfDustParticles; ++i)
        {
            // Set our spawn position.
            var spawnPosition = myTransform.position + (Vector3)(Random.insideUnitCircle * Radius);

            // Create it.
            GameObject particle = Instantiate(DustPrefab, spawnPosition, Quaternion.identity) as GameObject;

            // Parent it.
            particle.transform.parent = myTransform;
        }
    }

    private void Awake()
    {
        myTransform = transform;
    }
}
