/*
 * Runs a wave-matching puzzle: each frame Q/E and Z/C change the player wave's amplitude and
 * frequency within limits, redraw it and tint it from red to green by its closeness to
 * ReferenceWave. Reaching MatchThreshold fires _onMatch and locks input; falling below it clears
 * the match, letting _onMatch fire again.
 */
using UnityEngine;
using UnityEngine.Events;

public class WaveController : MonoBehaviour
{
    public bool _allowInput = true;
    
    [Header("References")]
    public SineWaveGenerator PlayerWave;
    public SineWaveGenerator ReferenceWave;
    
    [Header("Limits")]
    public float minAmplitude = 0.1f;
    public float maxAmplitude = 3f;
    public float minFrequency = 0.5f;
    public float maxFrequency = 4f;
    public float minPhase = -Mathf.PI;
    public float maxPhase = Mathf.PI;
    public float MatchThreshold = 0.9f;
    
    [Header("Event")]
    [SerializeField] private UnityEvent _onMatch;
    
    private float currentAmplitude = 0.5f;
    private float currentFrequency = 1f;

    private bool _isMatched;
    
    void Update()
    {
        HandleInput();

        UpdateSimilarity();
    }

    public void AllowInput()
    {
        _allowInput = true;
    }

    public void DissAllowInput()
    {
        _allowInput = false;
    }
    
    void HandleInput()
    {
        // Holding a key moves the value by one unit per second, clamped to its limits; input is
        // ignored while disabled or matched.
        if (Input.GetKey(KeyCode.Q) && _allowInput && !_isMatched)
        {
            currentAmplitude = Mathf.Clamp(currentAmplitude - Time.deltaTime, minAmplitude, maxAmplitude);
        }

        if (Input.GetKey(KeyCode.E) && _allowInput && !_isMatched)
        {
            currentAmplitude = Mathf.Clamp(currentAmplitude + Time.deltaTime, minAmplitude, maxAmplitude);
        }

        if (Input.GetKey(KeyCode.Z) && _allowInput && !_isMatched)
        {
            currentFrequency = Mathf.Clamp(currentFrequency - Time.deltaTime, minFrequency, maxFrequency);
        }

        if (Input.GetKey(KeyCode.C) && _allowInput && !_isMatched)
        {
            currentFrequency = Mathf.Clamp(currentFrequency + Time.deltaTime, minFrequency, maxFrequency);
        }
        
        // The player wave is rebuilt every frame, even without input.
        PlayerWave.UpdateWave(currentAmplitude, currentFrequency);
    }
    
    float CalculateSimilarity()
    {
        // Reference 1.0/2.0 against current 0.9/2.05 gives 1 − 0.15 = 0.85, under the default 0.9;
        // a summed difference of 1 or more gives 0.
        float amplitudeDiff = Mathf.Abs(ReferenceWave.Amplitude - currentAmplitude);
        float frequencyDiff = Mathf.Abs(ReferenceWave.Frequency - currentFrequency);

        float totalDiff = amplitudeDiff + frequencyDiff;

        return 1f - Mathf.Clamp01(totalDiff);
    }

    void UpdateSimilarity()
    {
        float similarity = CalculateSimilarity();

        // _isMatched limits _onMatch to the moment a match begins, not every frame it holds.
        if (similarity >= MatchThreshold && !_isMatched)
        {
            OnWaveMatch();
        }
        else if (similarity < MatchThreshold && _isMatched)
        {
            _isMatched = false;
        }

        UpdateWaveColors(similarity);
    }

    void OnWaveMatch()
    {
        _isMatched = true;
        _onMatch.Invoke();
    }

    void UpdateWaveColors(float similarity)
    {
        // Similarity 0 gives pure red, 1 pure green, 0.5 an even blend.
        Color playerColor = Color.Lerp(Color.red, Color.green, similarity);

        PlayerWave.LineRenderer.material.color = playerColor;
    }
}
