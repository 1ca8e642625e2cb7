/*
 * Spawns one fog sphere from a prefab at Start, parents it here and recentres it on this object
 * every frame. Its scale is the diameter, twice fogRadius, and its material alpha is fogDensity;
 * both setters reapply these.
 */
using UnityEngine;

public class PlayerFogSphere : MonoBehaviour
{
    [Header("Fog Settings")]
    public float fogRadius = 15f;
    public float fogDensity = 0.7f;
    
    [Header("References")]
    public GameObject fogSpherePrefab;
    
    private GameObject fogSphere;

    void Start()
    {
        if (fogSpherePrefab != null)
        {
            fogSphere = Instantiate(fogSpherePrefab, transform.position, Quaternion.identity);
            fogSphere.transform.SetParent(transform);
            
            UpdateFogSize();
        }
    }

    void UpdateFogSize()
    {
        if (fogSphere != null)
        {
            // A radius of 15 gives a local scale of 30 on every axis.
            fogSphere.transform.localScale = Vector3.one * fogRadius * 2f;
            
            Renderer renderer = fogSphere.GetComponent<Renderer>();
            if (renderer != null)
            {
                // renderer.material gives this renderer its own material instance, so other users
                // of the prefab material keep their alpha.
                Color color = renderer.material.color;
                color.a = fogDensity;
                renderer.material.color = color;
            }
        }
    }

    void Update()
    {
        if (fogSphere != null)
        {
            fogSphere.transform.position = transform.position;
        }
    }

    public void SetFogRadius(float newRadius)
    {
        fogRadius = newRadius;
        UpdateFogSize();
    }

    public void SetFogDensity(float newDensity)
    {
        // Density is clamped to 0–1 as an alpha.
        fogDensity = Mathf.Clamp01(newDensity);
        UpdateFogSize();
    }
}
