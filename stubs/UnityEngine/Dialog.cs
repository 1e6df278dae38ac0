// Stand-in part of the device: the plug-in dialog that is open, answered through Engine.AnswerDialog.

using System;

namespace UnityEngine
{
    /// <summary>
    ///   A native dialog with its buttons.
    /// </summary>
    public class Dialog
    {
        #region Constructors

        internal Dialog(string title, string message, string[] buttons, Action<int> onAnswer)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
            OnAnswer = onAnswer;
        }

        #endregion Constructors

        #region Properties

        public string Title { get; private set; }

        public string Message { get; private set; }

        public string[] Buttons { get; private set; }

        internal Action<int> OnAnswer { get; private set; }

        #endregion Properties
    }
}
