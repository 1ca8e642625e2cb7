using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace VELVELIA.AppleTrain
{
    /// <summary>
    /// Repeats a cycle: wait a random delay, open a prompt for _eventDuration seconds, then succeed
    /// or fail and schedule the next prompt.
    /// </summary>
    public sealed class QTE : MonoBehaviour
    {
        [SerializeField] private float _minTimeBetweenEvents = 10f; // Минимальное время между событиями в секундах
        [SerializeField] private float _maxTimeBetweenEvents = 30f; // Максимальное время между событиями в секундах
        [SerializeField] private float _eventDuration = 10f; // Сколько времени длится событие в секундах

        [Header("Settings")]
        public bool PossibleQTE; // Включает или выключает динамичные QTE

        [Header("Referenses")]
        [SerializeField] private RecursionController _recursionController;

        [Header("Events")]
        [SerializeField] private UnityEvent _qteSuccess;
        [SerializeField] private UnityEvent _qteFail;

        private bool _qteActive = false; // Активно ли сейчас QTE
        private float _timeRemaining; // Таймер для QTE
        private Coroutine _qteCoroutine; // Ссылка на активную корутину QTE

        void Update()
        {
            // Проверка на нажатие клавиши C только если QTE активно
            if (_qteActive)
            {
                // C counts only at level 0. At deeper levels the prompt can only run out and fail.
                if (Input.GetKeyDown(KeyCode.C) && _recursionController.CurrentLvl == 0) // Если нажата клавиша C и сейчас уровень 0
                {
                    QteSuccess();
                }

                // Уменьшаем таймер QTE
                _timeRemaining -= Time.deltaTime;
                if (_timeRemaining <= 0)
                {
                    QteFail();
                }
            }
        }

        // Метод для начала QTE событий
        public void StartQTEs()
        {
            PossibleQTE = true;
            StartRandomQTE();
        }

        // Метод для остановки QTE событий
        public void EndQTEs()
        {
            // This only blocks the next scheduling. A pending delay or an open prompt still runs
            // to its end.
            PossibleQTE = false;
        }

        // Метод для случайного запуска QTE через случайное время
        private void StartRandomQTE()
        {
            if (PossibleQTE)
            {
                // Float overload, so with the defaults any value from 10 to 30 seconds can come
                // out.
                float waitTime = Random.Range(_minTimeBetweenEvents, _maxTimeBetweenEvents);
                // A delay still pending, as after EndQTEs then StartQTEs, is replaced, so one cycle
                // runs.
                if (_qteCoroutine != null)
                    StopCoroutine(_qteCoroutine);
                _qteCoroutine = StartCoroutine(StartQteAfterDelay(waitTime));
            }
        }

        // Корутиния для запуска QTE через случайное время
        private IEnumerator StartQteAfterDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            StartQTE();
        }

        // Метод для запуска QTE
        private void StartQTE()
        {
            _qteActive = true;
            _timeRemaining = _eventDuration; // Сбрасываем таймер
            Debug.Log($"QTE началось! Нажмите C в течение {_eventDuration} секунд!");
        }

        // Вызывается, если QTE выполнено успешно
        private void QteSuccess()
        {
            // Cleared before the event fires, so listeners see IsQteActive() as false. The event
            // also runs before rescheduling, so a listener that calls EndQTEs stops the cycle
            // here.
            _qteActive = false;
            Debug.Log("QTE успешно выполнено!");
            _qteSuccess.Invoke();
            StartRandomQTE(); // Перезапуск цикла QTE
        }

        // Вызывается, если QTE не выполнено вовремя
        private void QteFail()
        {
            // Same order as in QteSuccess, with the same effect on listeners.
            _qteActive = false;
            Debug.Log("QTE провалено! Время вышло.");
            _qteFail.Invoke();
            StartRandomQTE(); // Перезапуск цикла QTE
        }

        // Вернуть, активируется ли сейчас ивент
        public bool IsQteActive()
        {
            return _qteActive;
        }
    }
}
