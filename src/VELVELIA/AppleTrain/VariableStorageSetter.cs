/*
 * Writes true or false under the given variable name into the assigned Yarn Spinner
 * InMemoryVariableStorage, one method per value.
 */
using UnityEngine;
using Yarn.Unity;

namespace VELVELIA.AppleTrain
{
    public sealed class VariableStorageSetter : MonoBehaviour
    {
        [SerializeField] private InMemoryVariableStorage _storage;

        public void SetBoolTrue(string variableName)
        {
            _storage.SetValue(variableName, true);
        }

        public void SetBoolFalse(string variableName)
        {
            _storage.SetValue(variableName, false);
        }
    }
}
