using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises _onEND once, in Update, after K1, K2 and K3 have all been called, in any order.
/// </summary>
public class END : MonoBehaviour
{
    [SerializeField] private UnityEvent _onEND;
    
    [SerializeField] private bool _k1;
    [SerializeField] private bool _k2;
    [SerializeField] private bool _k3;

    private bool _isEnded;

    public void Update()
    {
        if (_k1 == true && _k2 == true && _k3 == true && _isEnded == false)
        {
            _isEnded = true;
            Action();
        }
    }

    public void K1()
    {
        _k1 = true;
    }
    
    public void K2()
    {
        _k2 = true;
    }
    
    public void K3()
    {
        _k3 = true;
    }

    public void Action()
    {
        _onEND?.Invoke();
    }
}
