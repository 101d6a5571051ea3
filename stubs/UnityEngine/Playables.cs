// Stand-in for the game engine's timeline player (UnityEngine.Playables): a PlayableDirector that plays over
// frame time for its duration and then stops, with its graph and the root playable's speed.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public class PlayableDirector : Behaviour
    {
        public double duration = 1;
        public double initialTime;
        public double time;
        internal bool m_GraphValid;
        internal double m_Speed = 1;

        public PlayState state { get; private set; }
        public PlayableGraph playableGraph { get { return new PlayableGraph(this); } }

        void BuildGraph()
        {
            if (!m_GraphValid)
            {
                m_GraphValid = true;
                m_Speed = 1;
                time = initialTime;
            }
        }

        public void Play()
        {
            BuildGraph();
            state = PlayState.Playing;
        }

        /// <summary>
        /// Stopping destroys the graph; the time goes back to initialTime.
        /// </summary>
        public void Stop()
        {
            state = PlayState.Paused;
            m_GraphValid = false;
            time = initialTime;
        }

        /// <summary>
        /// Shows the timeline at its current time without playing it.
        /// </summary>
        public void Evaluate() { BuildGraph(); }

        void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime * m_Speed;
            if (time >= duration) Stop();
        }
    }

    public struct PlayableGraph
    {
        readonly PlayableDirector m_Director;

        internal PlayableGraph(PlayableDirector director) { m_Director = director; }

        public bool IsValid() { return m_Director != null && m_Director.m_GraphValid; }

        public Playable GetRootPlayable(int index)
        {
            if (!IsValid()) throw new InvalidOperationException("The PlayableGraph is invalid.");
            return new Playable(m_Director);
        }
    }

    public struct Playable
    {
        readonly PlayableDirector m_Director;

        internal Playable(PlayableDirector director) { m_Director = director; }

        public void SetSpeed(double value) { m_Director.m_Speed = value; }
        public double GetSpeed() { return m_Director.m_Speed; }
    }
}
