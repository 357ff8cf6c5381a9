// Stand-in for Mit_ServicesUtils.TimeOut: a one-shot timer on the engine's frames, run by a component's coroutine.
using System.Collections;
using UnityEngine;

namespace Mit_ServicesUtils.TimeOut
{
    public class TimeOut
    {
        private readonly string id;
        private MonoBehaviour component;
        private TimeOutListener listener;
        private float seconds;
        private Coroutine running;

        public TimeOut(string id)
        {
            this.id = id;
        }

        public void SetComponent(MonoBehaviour component)
        {
            this.component = component;
        }

        public void SetTimeOutListener(TimeOutListener listener)
        {
            this.listener = listener;
        }

        public void SetTimeOutSeconds(float seconds)
        {
            this.seconds = seconds;
        }

        public void StartTimeOut()
        {
            StopTimeOut();
            running = component.StartCoroutine(Wait());
        }

        public void StopTimeOut()
        {
            if (running != null)
            {
                if (component != null)
                {
                    component.StopCoroutine(running);
                }
                running = null;
            }
        }

        private IEnumerator Wait()
        {
            yield return new WaitForSeconds(seconds);
            running = null;
            if (listener != null)
            {
                listener.OnTimeOut(id);
            }
        }
    }
}
