using UnityEngine;

/// <summary>
/// Draws a sine wave on the LineRenderer as Segments local-space points with x from -1 to 1. Update
/// advances a phase that sweeps from -π to π each second, but points are rebuilt only in Start and
/// UpdateWave.
/// </summary>
public class SineWaveGenerator : MonoBehaviour
{
    [Header("Stats")]
    public float Amplitude = 1f;
    public float Frequency = 1f;
    public int Segments = 100;
    public float Speed = 2f;
    
    [Header("References")]
    public LineRenderer LineRenderer;
    
    private Vector3[] wavePoints;
    private float _phase = 0f;
    private float _time = 0f;
    
    void Start()
    {
        InitializeWave();
        GenerateWave();
    }

    void Update()
    {
        Movement();
    }

    void InitializeWave()
    {
        // Overwrites any inspector reference with this object's own LineRenderer.
        LineRenderer = GetComponent<LineRenderer>();
        LineRenderer.positionCount = Segments;
        LineRenderer.widthMultiplier = 0.1f;
        LineRenderer.useWorldSpace = false;
        
        wavePoints = new Vector3[Segments];
    }

    void GenerateWave()
    {
        for (int i = 0; i < Segments; i++)
        {
            // With 100 segments, i = 0 maps to -1 and i = 99 to 1.
            float x = (float)i / (Segments - 1) * 2f - 1f;
            // At Frequency 1, x·π spans -π to π, one full period across the width.
            float y = Mathf.Sin(x * Frequency * Mathf.PI + _phase) * Amplitude;
            wavePoints[i] = new Vector3(x, y, 0);
        }
        LineRenderer.SetPositions(wavePoints);
    }

    void Movement()
    {
        _time += Time.deltaTime;

        // After a second, _time wraps to 0, restarting the phase sweep at -π.
        if (_time > 1)
        {
            _time = 0;
        }

        _phase = Mathf.Lerp(-Mathf.PI, Mathf.PI, _time);
    }

    public void UpdateWave(float newAmplitude, float newFrequency)
    {
        Amplitude = newAmplitude;
        Frequency = newFrequency;
        GenerateWave();
    }
}
