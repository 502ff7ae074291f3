/*
 * Queues text dialogs and shows them one at a time on the canvas tagged "Canvas", returning a
 * promise per message that resolves with that message when its button is clicked. AddMessage opens
 * a dialog only when the queue was empty. The click handler resolves the promise, removes the
 * dialog and opens the next one waiting. Loading-screen overlays are spawned on the same canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Promises;

public class GenericDialogManager : MonoBehaviour 
{
    public GameObject DialogPrefab;
    public GameObject LoadingScreenPrefab;

    GameObject canvas;
    List<Dialog> queue = new List<Dialog>();

    void Awake()
    {
        Dependencies.Set(this);
    }

    public Promise<string> AddMessage(string message)
    {
        var deffered = new Deferred<string>();
        var promise = deffered.Promise();

        var diag = new Dialog { Message = message, Deffered = deffered };
        queue.Add(diag);
        // A count of 1 means no earlier dialog is showing; otherwise this one waits until the
        // earlier ones are clicked.
        if (queue.Count == 1)
            OpenDialog(diag); 

        return promise;
    }

    public GameObject Canvas 
    { 
        get
        {
            // Searched again whenever the cached object compares equal to null, which in Unity
            // includes destroyed objects, e.g. after a scene change.
            if(canvas == null)
                canvas = GameObject.FindGameObjectWithTag("Canvas");
            return canvas;
        }
    }

    private void OpenDialog(Dialog dialog)
    {
        var obj = Instantiate(DialogPrefab);
        obj.transform.SetParent(Canvas.transform, false);

        obj.transform.Find("Message").GetComponent<Text>().text = dialog.Message;

        //Btn
        obj.GetComponentInChildren<Button>().onClick.AddListener(() => OnButton(dialog));
        
        dialog.GameObj = obj;
    }

    public GameObject OpenLoadingScreen()
    {
        var obj = Instantiate(LoadingScreenPrefab);
        obj.transform.SetParent(Canvas.transform, false);

        return obj;
    }

    private void OnButton(Dialog dialog)
    {
        dialog.Deffered.Resolve(dialog.Message);

        if(queue.Contains(dialog))
            queue.Remove(dialog);

        // Dialogs are appended in order, so queue[0] is now the oldest waiting one.
        if(queue.Count > 0)
            OpenDialog(queue[0]);
    }

    class Dialog
    {
        public string Message;
        public Deferred<string> Deffered;
        public GameObject GameObj;
    }
}
