/*
 * Plays a cutscene made of frames shown one at a time. While it is enabled, every active camera,
 * audio listener, audio source and canvas outside its own hierarchy is turned off and remembered;
 * OnDisable turns them back on and raises ComicsDisabled. The cutscene ends by destroying its
 * object after the last frame via Next, on Skip, or when _duration seconds pass, and destruction
 * disables it and so restores the scene. The skip button stays hidden until the child
 * TextAnimatorController reports its text as shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Comics
{
    public class ComicsController : MonoBehaviour
    {
        [SerializeField]
        private float _duration = 5;
        private float _endTime;
        [SerializeField]
        private Button skipButton;
        private TextAnimatorController textController;
        /// <summary>
        /// Prevents a second subscription when the object is enabled again.
        /// </summary>
        private bool subscribed;          
        [SerializeField]
        private GameObject[] frames;
        private int currentFrameIndex = 0;

        private List<Behaviour> _disabledComponents = new List<Behaviour>();

        public static event Action ComicsDisabled;

        void OnEnable()
        {

            if (skipButton != null)
            {
                skipButton.gameObject.SetActive(false);
            }
           

            InitComixTextShower();
            // Without a text controller, the skip button is never shown.
            SubscribeToTextShown();
            // With no frames this destroys the object, but Unity defers Destroy to the end of the
            // frame, so the disabling below still runs and OnDisable then restores it.
            InitFrames();

            // Rebuilt on each enable, so OnDisable restores only what this enable turned off.
            _disabledComponents = new List<Behaviour>();
            _endTime = Time.time + _duration;

            // FindObjectsOfType returns only active objects, so inactive ones are left as they
            // are.
            var cams = FindObjectsOfType<Camera>();
            foreach (var cam in cams)
            {
                AddBehaviourInDisabled(cam);
            }

            var listeners = FindObjectsOfType<AudioListener>();
            foreach (var lis in listeners)
            {
                AddBehaviourInDisabled(lis);
            }

            var sourses = FindObjectsOfType<AudioSource>();
            foreach (var sor in sourses)
            {
                AddBehaviourInDisabled(sor);
            }
            var canvases = FindObjectsOfType<Canvas>();
            foreach (var can in canvases)
            {
                AddBehaviourInDisabled(can);
            }
        }

        private void InitFrames()
        {
            if(frames.Length < 1)
            {
                Finish();
                return;
            }
            currentFrameIndex = 0;
            for (int i = 0; i < frames.Length; i++)
            {
                frames[i].gameObject.SetActive(i == 0);
            }
        }

        private void AddBehaviourInDisabled(Behaviour behaviour)
        {
            // Skips the cutscene itself and its descendants so its camera, audio and canvas stay on.
            for (Transform i = behaviour.transform; i != null; i = i.parent)
            {
                if (i == transform)
                {
                    return;
                }
            }

            // Only components that were on are recorded, so OnDisable does not turn on ones that
            // were already off before the cutscene.
            if (behaviour.enabled)
            {
                _disabledComponents.Add(behaviour);
                behaviour.enabled = false;
            }
        }

        private void InitComixTextShower()
        {
            if (textController == null)
            {
                textController = GetComponentInChildren<TextAnimatorController>();
            }
        }

        private void SubscribeToTextShown()
        {
            if (textController!= null && skipButton != null && !subscribed)
            {
                textController.OnTextShown += ShowSkipButton;
                subscribed = true;
            }
        }

        private void UnsubscribeToTextShown()
        {
            if (textController != null && subscribed)
            {
                textController.OnTextShown -= ShowSkipButton;
                subscribed = false;
            }
        }

        private void ShowSkipButton()
        {
            if (skipButton != null)
            {
                skipButton.gameObject.SetActive(true);
            }
        }

        void OnDisable()
        {
            foreach (var item in _disabledComponents)
            {
                // Unity reports destroyed components as null, so components removed during the
                // cutscene are skipped.
                if (item == null)
                {
                    continue;
                }
                item.enabled = true;
            }

            if (ComicsDisabled != null)
            {
                ComicsDisabled();
            }

            UnsubscribeToTextShown();
        }

        private void Update()
        {
            // Ends on time no matter which frame is showing.
            if(Time.time > _endTime)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Hides the current frame and shows the next one; past the last frame it ends the
        /// cutscene.
        /// </summary>
        public void Next()
        {
            frames[currentFrameIndex].gameObject.SetActive(false);
            currentFrameIndex++;
            if(currentFrameIndex<frames.Length)
            {
                frames[currentFrameIndex].gameObject.SetActive(true);
            }
            else
            {
                Finish();
            }
        }
        public void Skip()
        {
            Finish();
        }

        private void Finish()
        {
            Destroy(this.gameObject);
        }
    }
}
