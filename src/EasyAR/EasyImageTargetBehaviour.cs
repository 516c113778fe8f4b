/*
 * Image target component that hides its child objects until the tracker finds the target and shows
 * them while it is tracked. Two statics are shared across every instance: the ids of currently
 * tracked targets, and a count of loaded targets that the loading label in HelloARTarget reads.
 * When a target is found, it also deactivates any video objects under /Context named from
 * VideoTarget.playedList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EasyAR
{
    public class EasyImageTargetBehaviour : ImageTargetBehaviour
    {

        /// <summary>
        /// Shared by every instance; an id is appended on each find and removed on loss.
        /// </summary>
        public static List<int> targetList = new List<int>();

        /// <summary>
        /// Incremented on each load and decremented on each unload, whatever the status argument
        /// is.
        /// </summary>
        public static int loadedCount = 0;

        protected override void Awake()
        {
            base.Awake();
            TargetFound += OnTargetFound;
            TargetLost += OnTargetLost;
            TargetLoad += OnTargetLoad;
            TargetUnload += OnTargetUnload;
        }

        protected override void Start()
        {
            base.Start();
            HideObjects(transform);
        }

        /// <summary>
        /// Recurses depth first and deactivates every descendant, but leaves this component's own
        /// object active.
        /// </summary>
        void HideObjects(Transform trans)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                HideObjects(trans.GetChild(i));
            }
            if (transform != trans)
                trans.gameObject.SetActive(false);
        }

        void ShowObjects(Transform trans)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                ShowObjects(trans.GetChild(i));
            }
            if (transform != trans)
                trans.gameObject.SetActive(true);
        }

        void OnTargetFound(ImageTargetBaseBehaviour behaviour)
        {
            ShowObjects(transform);
            targetList.Add(Target.Id);
            Debug.Log("Found: " + Target.Id);

            for (int i=0; i < global::VideoTarget.playedList.Count; i++)
            {
                GameObject vG;
                vG = GameObject.Find("/Context/video_" + global::VideoTarget.playedList[i]);
                if (vG != null) { vG.SetActive(false); }
            }
        }

        /// <summary>
        /// Hiding children and removing this id from the shared list reverse what OnTargetFound
        /// did.
        /// </summary>
        void OnTargetLost(ImageTargetBaseBehaviour behaviour)
        {
            HideObjects(transform);
            
            for (int i = 0; i < targetList.Count; i++)
            {
                if (targetList[i] == Target.Id)
                {
                    targetList.RemoveAt(i);
                }
            }
            Debug.Log("Lost: " + Target.Id);

        }

        void OnTargetLoad(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
        {
            loadedCount++;
            Debug.Log("Load target (" + status + "): " + Target.Id + " (" + Target.Name + ")  -> " + tracker);
        }

        void OnTargetUnload(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
        {
            loadedCount--;
            Debug.Log("Unload target (" + status + "): " + Target.Id + " (" + Target.Name + ")  -> " + tracker);
        }

    }
}
