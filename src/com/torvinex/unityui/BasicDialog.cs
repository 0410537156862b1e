/*
 * Builds message dialogs on demand: AppendSequence queues a step on the app's sequence runner that
 * shows the prefab, sets the message and clones ButtonTemplate once per button description. Each
 * clone's click optionally closes the dialog and then runs its action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.unityui
{
    // A message with buttons made from ButtonTemplate (a Button with a Text).
    public class BasicDialog : BaseDialog
    {
        public class Button
        {
            public string Text;
            public bool IsClose;
            public Action Action;
        }

        public Text MessageText;
        public GameObject ButtonTemplate;
        /// <summary>
        /// Read by CanCloseFromEscKey, so setting it to false stops Esc from closing this dialog.
        /// </summary>
        public bool CloseOnEsc = true;

        protected override bool CanCloseFromEscKey
        {
            get { return CloseOnEsc; }
        }

        // A sticky dialog holds the sequence runner until it closes.
        public static void AppendSequence(string message, bool isSticky, Button[] buttons, string prefabPath = "UIPrefabs/BasicDialog", Action<BasicDialog> dialogShown = null)
        {
            App.Instance.SequenceRunner.QueueAppend(() => ShowQueued<BasicDialog>(prefabPath, d =>
            {
                d.MessageText.text = message;
                // buttons must not be null; an empty array gives a dialog with no buttons.
                foreach (Button button in buttons)
                {
                    d.AddButton(button);
                }
                dialogShown?.Invoke(d);
            }, isSticky));
        }

        void AddButton(Button button)
        {
            // Cloned under the template's parent so the clones sit beside it, then activated
            // whatever the template's own active state.
            GameObject go = Instantiate(ButtonTemplate, ButtonTemplate.transform.parent);
            go.name = button.Text;
            go.SetActive(true);
            go.GetComponent<Text>().text = button.Text;
            go.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                // Close runs before the action, so whatever the action opens comes after this
                // dialog has started closing.
                if (button.IsClose)
                {
                    Close();
                }
                button.Action?.Invoke();
            });
        }
    }
}
