/*
 * Listens to Unity's log stream while this component exists. It shows each new error or exception
 * in a dialog from GenericDialogManager, with the message and stack trace each cut to 100
 * characters.
 */
using UnityEngine;

public class ExceptionInformer : MonoBehaviour
{
    private int queued;

    private void Awake()
    {
        Application.logMessageReceived += onLog;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= onLog;
    }

    System.Collections.Generic.List<string> history = new System.Collections.Generic.List<string>();

    private void onLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
			// skip if we already reported this exception
            if (history.Contains(condition + stackTrace))
                return;
            // The key is message plus stack trace, so the same error reached through another call
            // path still gets its own dialog.
            history.Add(condition + stackTrace);
            
            var messageToDisplay = condition + "\n" + stackTrace;

            if (messageToDisplay.Length > 300)
                messageToDisplay = messageToDisplay.Substring(0, 300) + "...";

            for (int i = 0, step = 60; i < 300; i += step)
            {
                if (i >= messageToDisplay.Length)
                    break;

                messageToDisplay = messageToDisplay.Insert(i, "\n");
            }

            const bool autoCapture = true;
            if (autoCapture)
            {
                // For example, a 250-character stack trace is shown as its first 100 characters
                // followed by "...".
                if (condition.Length > 100)
                    condition = condition.Substring(0, 100) + "...";
                if (stackTrace.Length > 100)
                    stackTrace = stackTrace.Substring(0, 100) + "...";
            }

            var promise = Dependencies.Get<GenericDialogManager>().AddMessage(condition + "\n" + stackTrace);

            promise.Done(response =>
            {
            });
        }
    }
}
