/*
 * Combines several labelled requests into one value of Application.backgroundLoadingPriority. Each
 * label stores a priority; after every change, the highest stored value is applied, or Normal when
 * no labels remain. Setting an existing label replaces its value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThreadPriorityWrapper : Singleton<ThreadPriorityWrapper>
{
    private Dictionary<string, int> mPriorities;

    public ThreadPriorityWrapper()
    {
        mPriorities = new Dictionary<string, int>();
    }

    public void SetPriorty(string label, ThreadPriority priority)
    {
        int value = (int) priority;
        mPriorities[label] = value;
        UpdatePriority();
    }

    public void RemovePriority(string label, bool strict)
    {
        // A missing label is reported only when strict is set, and the priority is recomputed only
        // if something was removed.
        bool flag = mPriorities.Remove(label);
        if (!flag)
        {
            if (strict)
            {
                Debug.LogException(new Exception("[ThreadPriorityWrapper] label doesn't exist: " + label));
            }
        }
        else
        {
            UpdatePriority();
        }
    }

    private void UpdatePriority()
    {
        if (mPriorities.Count == 0)
        {
            Debug.Log("[ThreadPriorityWrapper] no priority labels. Set default priority");
            Application.backgroundLoadingPriority = ThreadPriority.Normal;
        }
        else
        {
            string empty = string.Empty;
            int num = 0;
            // The scan starts from 0 and uses a strict comparison. Among equal values the first
            // one enumerated wins, and if every value is 0 the logged label stays empty.
            foreach (KeyValuePair<string, int> mPriority in mPriorities)
            {
                if (num < mPriority.Value)
                {
                    empty = mPriority.Key;
                    num = mPriority.Value;
                }
            }
            Debug.Log(string.Format("[ThreadPriorityWrapper] set prority. Label: {0}. Priority: {1}", empty, num));
            Application.backgroundLoadingPriority = (ThreadPriority) num;
        }
    }
}
