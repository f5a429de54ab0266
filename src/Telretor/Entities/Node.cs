using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Telretor.Entities
{
    /// <summary>
    /// A UI element that is created and destroyed (shown and hidden) and animated with cocos-style
    /// steps: Sequence plays its steps one after another, Spawn plays them together.
    /// </summary>
    public class Node : MonoBehaviour
    {
        [Serializable]
        public class States
        {
            public bool create;
        }

        public States states = new States();

        // Top-level tweens this node started; a step passed to Sequence or Spawn leaves the list.
        private List<Tween> tweens = new List<Tween>();
        private Dictionary<string, Tween> names = new Dictionary<string, Tween>();

        /// <summary>
        /// Activates the node and marks it created. cleanup kills its running tweens first.
        /// </summary>
        public void Create(bool cleanup = false)
        {
            if (cleanup)
            {
                StopTweens();
            }
            gameObject.SetActive(true);
            states.create = true;
            OnCreate();
        }

        /// <summary>
        /// Deactivates the node and clears the created mark. cleanup kills its running tweens first.
        /// </summary>
        public void Destroy(bool cleanup = false)
        {
            if (cleanup)
            {
                StopTweens();
            }
            gameObject.SetActive(false);
            states.create = false;
        }

        public Sequence Sequence(params Tween[] steps)
        {
            Sequence sequence = DOTween.Sequence();
            foreach (Tween step in steps)
            {
                tweens.Remove(step);
                sequence.Append(step);
            }
            return Run(sequence);
        }

        public Sequence Spawn(params Tween[] steps)
        {
            Sequence spawn = DOTween.Sequence();
            foreach (Tween step in steps)
            {
                tweens.Remove(step);
                spawn.Insert(0, step);
            }
            return Run(spawn);
        }

        /// <summary>
        /// The running tween registered under the name, or null.
        /// </summary>
        public Tween GetTween(string name)
        {
            Tween tween;
            if (names.TryGetValue(name, out tween) && tween.IsActive())
            {
                return tween;
            }
            return null;
        }

        public void StopTweens()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Kill();
            }
            tweens.Clear();
            names.Clear();
        }

        /// <summary>
        /// Keeps a tween of this node so StopTweens can kill it; a name makes it readable by GetTween.
        /// </summary>
        internal T Run<T>(T tween, string name = null) where T : Tween
        {
            tweens.RemoveAll(t => !t.IsActive());
            if (!tweens.Contains(tween))
            {
                tweens.Add(tween);
            }
            if (name != null)
            {
                names[name] = tween;
            }
            return tween;
        }

        protected virtual void OnCreate()
        {
        }

        /// <summary>
        /// Sent when the object is destroyed: its tweens must not outlive it.
        /// </summary>
        protected virtual void OnDestroy()
        {
            StopTweens();
        }
    }
}
