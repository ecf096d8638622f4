// Stand-in for the Unity engine: the Shuriken particle system. No particle is simulated or drawn;
// it tracks whether it plays and counts the particles it was asked to emit.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal int emitted;

        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear()
        {
            emitted = 0;
        }

        public void Emit(int count)
        {
            emitted += count;
        }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            emitted++;
        }
    }
}
