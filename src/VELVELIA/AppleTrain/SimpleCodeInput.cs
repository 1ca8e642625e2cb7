/*
 * Three-digit code pad, active only while _recursionController.CurrentLvl is 4. Digit keys on the
 * top row or numpad append to inputCode, up to three, and the slot texts mirror it with ? for
 * blanks. The third digit triggers CheckCode. A match turns the slots green and raises
 * _onCorrectEnter; a miss shakes the slots for half a second and clears them after one second. The
 * three-character inputCode itself blocks further typing, because AddDigit and RemoveDigit both
 * refuse at length 3.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

namespace VELVELIA.AppleTrain
{
    public class SimpleCodeInput : MonoBehaviour
    {
        [Header("Settings")]
        public string correctCode = "123";

        /// <summary>
        /// The loops index 0 to 2 directly, so at least three assigned entries are needed.
        /// </summary>
        public TMP_Text[] slots = new TMP_Text[3];

        private string inputCode = "";

        [SerializeField] private RecursionController _recursionController;

        [Header("Enter Correct Code")]
        [SerializeField] private UnityEvent _onCorrectEnter;

        bool canInput;

        void Update()
        {
            // Recomputed every frame from the level, so the false set in CheckCode lasts only
            // until the next Update.
            if(_recursionController.CurrentLvl == 4)
            {
                canInput = true;
            }
            else
            {
                canInput = false;
            }


            if (!canInput)
            {
                return;
            }

            // Several keys down in one frame each add a digit, in the order of these checks: 1 and
            // 2 together give 12.
            if (Input.GetKeyDown(KeyCode.Alpha0)) AddDigit('0');
            if (Input.GetKeyDown(KeyCode.Alpha1)) AddDigit('1');
            if (Input.GetKeyDown(KeyCode.Alpha2)) AddDigit('2');
            if (Input.GetKeyDown(KeyCode.Alpha3)) AddDigit('3');
            if (Input.GetKeyDown(KeyCode.Alpha4)) AddDigit('4');
            if (Input.GetKeyDown(KeyCode.Alpha5)) AddDigit('5');
            if (Input.GetKeyDown(KeyCode.Alpha6)) AddDigit('6');
            if (Input.GetKeyDown(KeyCode.Alpha7)) AddDigit('7');
            if (Input.GetKeyDown(KeyCode.Alpha8)) AddDigit('8');
            if (Input.GetKeyDown(KeyCode.Alpha9)) AddDigit('9');

            //numpad
            if (Input.GetKeyDown(KeyCode.Keypad0)) AddDigit('0');
            if (Input.GetKeyDown(KeyCode.Keypad1)) AddDigit('1');
            if (Input.GetKeyDown(KeyCode.Keypad2)) AddDigit('2');
            if (Input.GetKeyDown(KeyCode.Keypad3)) AddDigit('3');
            if (Input.GetKeyDown(KeyCode.Keypad4)) AddDigit('4');
            if (Input.GetKeyDown(KeyCode.Keypad5)) AddDigit('5');
            if (Input.GetKeyDown(KeyCode.Keypad6)) AddDigit('6');
            if (Input.GetKeyDown(KeyCode.Keypad7)) AddDigit('7');
            if (Input.GetKeyDown(KeyCode.Keypad8)) AddDigit('8');
            if (Input.GetKeyDown(KeyCode.Keypad9)) AddDigit('9');

            if (Input.GetKeyDown(KeyCode.Backspace)) RemoveDigit();
        }

        void AddDigit(char digit)
        {
            if (inputCode.Length >= 3) return;

            inputCode += digit.ToString();
            UpdateSlots();

            // Example: with 12 typed, pressing 3 makes 123, repaints the slots, and checks the
            // code at once.
            if (inputCode.Length == 3)
            {
                CheckCode();
            }
        }

        /// <summary>
        /// A complete attempt is kept: after a wrong one ResetCode clears it, after the right one it
        /// stays.
        /// </summary>
        void RemoveDigit()
        {
            if (inputCode.Length == 0 || inputCode.Length >= 3) return;

            inputCode = inputCode.Substring(0, inputCode.Length - 1);
            UpdateSlots();
        }

        void UpdateSlots()
        {
            for (int i = 0; i < 3; i++)
            {
                // With 12 typed, the slots read 1, 2, ?.
                if (i < inputCode.Length)
                    slots[i].text = inputCode[i].ToString();
                else
                    slots[i].text = "?";
            }
        }

        void CheckCode()
        {
            if (inputCode == correctCode)
            {
                foreach (var slot in slots)
                    slot.color = Color.green;
                canInput = false;
                CodeCorrect();
            }
            else
            {
                StartCoroutine(ShakeSlots());
                // Called by method name after one second, later than the half-second shake, so the
                // slots are back in place when cleared.
                Invoke("ResetCode", 1f);
            }
        }

        IEnumerator ShakeSlots()
        {
            // World positions are saved so the slots return exactly to them after jittering by up
            // to 3 units per axis each frame.
            Vector3[] startPos = new Vector3[3];
            for (int i = 0; i < 3; i++)
                startPos[i] = slots[i].transform.position;

            float time = 0f;
            while (time < 0.5f)
            {
                time += Time.deltaTime;
                for (int i = 0; i < 3; i++)
                {
                    float x = Random.Range(-3f, 3f);
                    float y = Random.Range(-3f, 3f);
                    slots[i].transform.position = startPos[i] + new Vector3(x, y, 0);
                }
                yield return null;
            }

            for (int i = 0; i < 3; i++)
                slots[i].transform.position = startPos[i];
        }

        void ResetCode()
        {
            inputCode = "";
            UpdateSlots();
            foreach (var slot in slots)
                slot.color = Color.white;
        }

        void CodeCorrect()
        {
            Debug.Log("Пароль верный! Делаем что-то крутое...");
            _onCorrectEnter.Invoke();
        }
    }
}
