// Stand-in for the Unity engine: the animator's current state (its name, and how far it has played, one unit a second).
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string name;

        public AnimatorStateInfo(string name, float normalizedTime)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; private set; }

        public bool IsName(string stateName)
        {
            return name == stateName;
        }
    }

    public static class AnimatorStateExtensions
    {
        class Entered
        {
            public string state;
            public float at;
        }

        static readonly ConditionalWeakTable<Animator, Entered> entered = new ConditionalWeakTable<Animator, Entered>();

        public static AnimatorStateInfo GetCurrentAnimatorStateInfo(this Animator animator, int layerIndex)
        {
            Entered state = entered.GetOrCreateValue(animator);
            if (state.state != animator.Playing)
            {
                state.state = animator.Playing;
                state.at = Time.time;
            }
            return new AnimatorStateInfo(animator.Playing, (Time.time - state.at) * animator.speed);
        }
    }
}
