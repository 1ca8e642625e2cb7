using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Counts found items; the all-found event is checked each frame by exact equality with the needed
/// count, and fires once.
/// </summary>
public class Collectibles : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private int _numberOfNeededCollectibles = 1;
    
    [SerializeField] private int _numberOfCollectedCollectibles;

    [Header("All Found")]
    [SerializeField] private UnityEvent _onAllFound;

    private bool _isAllFound;
    
    private void Update()
    {
        if (_numberOfNeededCollectibles == _numberOfCollectedCollectibles && _isAllFound == false)
        {
            _isAllFound = true;
            _onAllFound.Invoke();
        }
    }

    public void Collect()
    {
        _numberOfCollectedCollectibles++;
    }
}
