// Stand-in for the Unity engine: Animator and ParticleSystem (calls accepted, nothing animated).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>
        /// Does nothing here; Unity sets the named trigger parameter on the animator.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        public void ResetTrigger(string name)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
