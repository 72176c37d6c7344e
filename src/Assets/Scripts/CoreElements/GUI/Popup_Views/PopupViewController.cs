/*
 * Shows one popup at a time from its OnGUI pass and keeps the rest in a first-in, first-out queue.
 * A forced ShowPopup replaces the current popup at once. Otherwise the popup is enqueued, unless a
 * popup of the same type is already showing or queued and that type is not SimplePopup or
 * FlybyPopup. Popups end by setting popUpComplete; the next OnGUI call cleans up, clears
 * currentView and promotes the next queued popup, which starts drawing on the following pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupViewController : MonoBehaviour {

    PopupView currentView;

    Queue<PopupView> popupQueue;

    List<Type> DupablePopupTypes = new List<Type> { typeof(SimplePopup), typeof(FlybyPopup) };

    // Use this for initialization
    void Start()
    {
        // The queue is created in Start, so non-forced ShowPopup calls need Start to have run
        // first.
        popupQueue = new Queue<PopupView>();
    }

    void OnGUI()
    {
        GUI.depth = 1;

        if (currentView != null)
        {
            if (currentView.popUpComplete)
            {
                currentView.baseCleanup();
                currentView = null;
                ProcessPopupQueue();
            }
            else
            {
                currentView.baseDrawView();
            }
        }
    }

    public void ShowPopup(PopupView pView, bool force = false)
    {
        // Forcing skips both the duplicate check and the queue. The replaced popup is cleaned up,
        // and queued popups stay in line behind the new one.
        if (force)
        {
            if (currentView != null)
            {
                currentView.baseCleanup();
                currentView = null;
            }

            currentView = pView;
        }
        else
        {
            if (CheckPopupQueue(pView))
            {
                popupQueue.Enqueue(pView);

                // The new popup is promoted immediately only when nothing is showing; otherwise it
                // waits until the current one finishes.
                ProcessPopupQueue();
            }
        }
    }

    public void ShowPopupAfterDelay(PopupView pView, float delay = 1.0f, bool force = false)
    {
        StartCoroutine(_showPopupAfterDelay(pView,delay,force));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time. The duplicate check happens after the wait, against the
    /// queue as it is then.
    /// </summary>
    IEnumerator _showPopupAfterDelay(PopupView pView, float delay, bool force)
    {
        yield return new WaitForSeconds(delay);
        ShowPopup(pView, force);
    }

    void ProcessPopupQueue()
    {
        if (currentView == null && popupQueue.Count > 0)
        {
            currentView = popupQueue.Dequeue();
        }
    }

    public bool PopupActive()
    {
        return (currentView != null);
    }

    public Type CurrentPopupType()
    {
        if(PopupActive())
            return currentView.GetType();
        return null;
    }

    /// <summary>
    /// Comparison is by exact type, so a subclass does not match its base. The popup is only
    /// flagged here; cleanup happens on the next OnGUI.
    /// </summary>
    public void ClearPopupType(Type pClass)
    {
        if (PopupActive() && currentView.GetType() == pClass)
        {
            currentView.popUpComplete = true;
        }
    }

    public void ClearCurrentPopup()
    {
        if (PopupActive())
        {
            currentView.popUpComplete = true;
        }
    }

    bool CheckPopupQueue(PopupView pView)
    {
        if (DupablePopupTypes.Contains(pView.GetType()))
        {
            return true;
        }
        return (!QueueContainsType(pView.GetType()));
    }

    bool QueueContainsType(Type pType)
    {
        if (CurrentPopupType() == pType)
            return true;

        if (popupQueue.Count > 0)
        {
            foreach (PopupView p in popupQueue)
            {
                if (p.GetType() == pType)
                    return true;
            }
        }
        return false;
    }
	
	/// <summary>
	/// Forwards the state only when the showing popup is exactly a PurchasePopup; otherwise the
	/// signal is dropped.
	/// </summary>
	public void SignalPurchasePopup(PurchasePopup.PurchasePopupStates pState){
		if(currentView != null && currentView.GetType() == typeof(PurchasePopup)){
			(currentView as PurchasePopup).SignalState(pState);
		}
	}
}
