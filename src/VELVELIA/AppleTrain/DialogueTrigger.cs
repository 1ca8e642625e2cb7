/*
 * Watches one bool variable in a Yarn in-memory storage and raises the true or false event each
 * time the storage reports a change to it. The listener is added in Start, so changes made before
 * then are not delivered.
 */
using UnityEngine;
using UnityEngine.Events;
using Yarn.Unity;

namespace VELVELIA.AppleTrain
{
    public sealed class DialogueTrigger : MonoBehaviour
    {
        [SerializeField] private InMemoryVariableStorage _storage;

        [Tooltip("Название диалоговой переменной, изменение которой отслеживаем. Обязательно должно начинаться с $.")]
        [SerializeField] private string _variableName;

        [Header("On Performed")]
        [SerializeField] private UnityEvent _onVariableSetFalse;
        [SerializeField] private UnityEvent _onVariableSetTrue;

        #region Unity Event Methods

        private void Start() => _storage.AddChangeListener<bool>(_variableName, OnVariableChanged);

        #endregion

        #region Private Methods

        private void OnVariableChanged(bool value)
        {
            if (value)
                _onVariableSetTrue?.Invoke();
            else
                _onVariableSetFalse?.Invoke();
        }

        #endregion
    }
}
