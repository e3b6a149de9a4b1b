/*
 * Keeps one shared registry of running install task queues keyed by a tag string, with a single
 * lock guarding every read and write so calls can come from several threads. Registering a queue
 * subscribes to its completion event; when that fires, the entry is dropped and the manager's own
 * completion event passes on the success flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Daltalia.Launcher
{
    public class InstallManager
    {
        public event Action<float> OnProgressEvent;

        public event Action<bool> OnCompleteEvent;

        private static InstallManager instance;

        public static InstallManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InstallManager();
                }

                return instance;
            }
        }

        private Dictionary<string, InstallTaskQueue> installCache = new Dictionary<string, InstallTaskQueue>();

        private object lockObject = new object();

        /// <summary>Specifies if the url is installing</summary>
        public bool IsInstalling(string url)
        {
            lock (lockObject)
            {
                // The url is looked up among the same keys that AddInstallTask stores as tags.
                return installCache.ContainsKey(url);
            }
        }

        public void AddInstallTask(string tag, InstallTaskQueue task)
        {
            lock (lockObject)
            {
                // A queue whose tag is already registered is ignored and never subscribed.
                if (!installCache.ContainsKey(tag))
                {
                    installCache.Add(tag, task);
                    task.OnCompleteEvent += Oncomplete;
                }
            }
        }

        /// <summary>Gets the status of a specified ID installation. Return null if no installation is found</summary>
        public InstallTaskQueue GetInstallTask(string tag)
        {
            lock (lockObject)
            {
                if (installCache.ContainsKey(tag))
                {
                    return installCache[tag];
                }
            }

            return null;
        }

        private void Oncomplete(InstallTaskQueue task, bool success)
        {
            lock (lockObject)
            {
                // Removal keys on task.Tag, not the tag given to AddInstallTask, so the two must
                // match for the entry to clear.
                installCache.Remove(task.Tag);
            }

            // Raised after the lock is released, so handlers don't run while the lock is held.
            if (OnCompleteEvent != null)
                OnCompleteEvent(success);
        }
    }
}
