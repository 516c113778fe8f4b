// Stand-in for the EasyAR SDK (namespace EasyAR), an AR tracker that needs a camera: here the
// camera is ImageTrackerBaseBehaviour.See(file), which shows the tracker one picture file (or none).
// Each loaded target whose picture has the same bytes is found; each found one that no longer
// matches is lost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace EasyAR
{
    public enum StorageType { App, Assets, Absolute }

    public class ImageTarget
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
    }

    public class ImageTrackerBaseBehaviour : MonoBehaviour
    {
        static int lastId;
        private List<ImageTargetBaseBehaviour> loaded = new List<ImageTargetBaseBehaviour>();

        public void See(string file)
        {
            byte[] seen = file != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
            Func<ImageTargetBaseBehaviour, bool> matches = t => seen != null && t.image != null && t.image.SequenceEqual(seen);
            foreach (ImageTargetBaseBehaviour target in loaded.Where(t => t.found && !matches(t)).ToList())
                target.Lost();
            foreach (ImageTargetBaseBehaviour target in loaded.Where(t => !t.found && matches(t)).ToList())
                target.Found();
        }

        internal void Load(ImageTargetBaseBehaviour target, string path)
        {
            target.Target.Id = ++lastId;
            target.image = File.Exists(path) ? File.ReadAllBytes(path) : null;
            loaded.Add(target);
            target.Loaded(this, target.image != null);
        }

        internal void Unload(ImageTargetBaseBehaviour target)
        {
            loaded.Remove(target);
        }
    }

    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour { }

    public class ImageTargetBaseBehaviour : MonoBehaviour
    {
        public event Action<ImageTargetBaseBehaviour> TargetFound;
        public event Action<ImageTargetBaseBehaviour> TargetLost;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetLoad;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetUnload;
        public ImageTarget Target { get; private set; }
        internal byte[] image;
        internal bool found;
        private ImageTrackerBaseBehaviour tracker;
        private string path;

        protected virtual void Awake() { }

        protected virtual void Start() { }

        public bool Bind(ImageTrackerBaseBehaviour tracker)
        {
            this.tracker = tracker;
            LoadWhenReady();
            return true;
        }

        public bool SetupWithImage(string path, StorageType storage, string name, Vector2 size)
        {
            this.path = path;
            Target = new ImageTarget { Name = name };
            LoadWhenReady();
            return true;
        }

        void LoadWhenReady()
        {
            if (tracker != null && path != null)
                tracker.Load(this, path);
        }

        void OnDestroy()
        {
            if (tracker != null && path != null)
            {
                tracker.Unload(this);
                TargetUnload?.Invoke(this, tracker, true);
            }
        }

        internal void Loaded(ImageTrackerBaseBehaviour by, bool status)
        {
            TargetLoad?.Invoke(this, by, status);
        }

        internal void Found()
        {
            found = true;
            TargetFound?.Invoke(this);
        }

        internal void Lost()
        {
            found = false;
            TargetLost?.Invoke(this);
        }
    }

    public class ImageTargetBehaviour : ImageTargetBaseBehaviour { }
}
