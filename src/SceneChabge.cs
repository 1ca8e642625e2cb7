/*
 * Loads the scene named in _name when ChangeScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChabge : MonoBehaviour
{
    [SerializeField] private string _name;
    public void ChangeScene()
    {
        SceneManager.LoadScene(_name);
    }
}
