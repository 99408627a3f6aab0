// Stand-in for Unity's Animator and legacy Animation: nothing is drawn; played states, clips and parameters are recorded,
// and the StateMachineBehaviours of the playing state are called as its state changes and each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speedMultiplier { get; internal set; }
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // A state machine of the controller: the states in it and the behaviours attached to it.
    [Serializable]
    public class AnimatorStateMachine
    {
        public List<string> States = new List<string>();
        public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
    }

    public class Animator : Behaviour
    {
        public static float DefaultStateLength = 1f;
        public static Dictionary<string, float> StateLengths = new Dictionary<string, float>();
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        private static readonly Dictionary<string, int> Hashes = new Dictionary<string, int>();

        public List<string> Parameters = new List<string>();
        public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
        public List<AnimatorStateMachine> StateMachines = new List<AnimatorStateMachine>();
        // Animation events, "State:Method": the method is called on the GameObject's scripts when the state ends.
        public List<string> Events = new List<string>();

        [NonSerialized] private Dictionary<int, float> floats;
        [NonSerialized] private Dictionary<int, int> integers;
        [NonSerialized] private Dictionary<int, bool> bools;
        [NonSerialized] private HashSet<int> playedStates;
        [NonSerialized] private int stateHash;
        [NonSerialized] private float stateElapsed;
        [NonSerialized] private float segmentStart;
        [NonSerialized] private float? stateSpeed;
        [NonSerialized] private List<string> namesSet;
        [NonSerialized] private bool eventsDue;

        public static int StringToHash(string name)
        {
            if (Hashes.TryGetValue(name, out int hash))
            {
                return hash;
            }
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            Names[(int)~crc] = name;
            return Hashes[name] = (int)~crc;
        }

        // The name of the state playing now (null before any).
        public string CurrentStateName => Names.TryGetValue(stateHash, out string n) ? n : null;

        /// <summary>
        /// There is always one layer here, whereas Unity reports the number of layers in the
        /// controller.
        /// </summary>
        public int layerCount => 1;

        public float speed
        {
            get => stateSpeed ?? 1f;
            set
            {
                stateElapsed = Elapsed();
                segmentStart = Time.time;
                stateSpeed = value;
            }
        }

        public AnimatorControllerParameter[] parameters =>
            Parameters.Union(namesSet ?? new List<string>()).Select(n => new AnimatorControllerParameter { name = n }).ToArray();

        public void Play(string stateName) => Play(StringToHash(stateName));

        private void Awake()
        {
            segmentStart = Time.time;
        }

        /// <summary>
        /// Only layer 0 or below plays here. A higher layer is ignored, while Unity plays the state
        /// on that layer.
        /// </summary>
        public void Play(int stateNameHash, int layer)
        {
            if (layer <= 0)
            {
                Play(stateNameHash);
            }
        }

        // The behaviours of the state machine that holds the state leave the old one and enter the new one.
        public void Play(int stateNameHash)
        {
            (playedStates ??= new HashSet<int>()).Add(stateNameHash);
            if (stateNameHash == stateHash)
            {
                return;
            }
            AnimatorStateInfo old = GetCurrentAnimatorStateInfo(0);
            List<StateMachineBehaviour> leaving = StateBehaviours(stateHash);
            stateHash = stateNameHash;
            eventsDue = true;
            stateElapsed = 0f;
            segmentStart = Time.time;
            if (old.shortNameHash != 0)
            {
                leaving.ForEach(b => b.OnStateExit(this, old, 0));
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            StateBehaviours(stateHash).ForEach(b => b.OnStateEnter(this, info, 0));
        }

        private void Update()
        {
            if (stateHash != 0)
            {
                AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
                StateBehaviours(stateHash).ForEach(b => b.OnStateUpdate(this, info, 0));
            }
            SendEvents();
        }

        private List<StateMachineBehaviour> StateBehaviours(int hash)
        {
            return Behaviours.Concat(StateMachines.Where(m => m.States.Any(n => StringToHash(n) == hash)).SelectMany(m => m.Behaviours)).ToList();
        }

        /// <summary>
        /// A state counts here only once it has been played or when it is named in StateLengths.
        /// Unity checks the states of the controller itself.
        /// </summary>
        public bool HasState(int layerIndex, int stateID)
        {
            return layerIndex == 0 && ((playedStates != null && playedStates.Contains(stateID)) || StateLengths.Keys.Any(n => StringToHash(n) == stateID));
        }

        /// <summary>
        /// Unlike Unity, the layer index is ignored and speedMultiplier is always 1. Length comes
        /// from StateLengths, else DefaultStateLength, so 3 seconds at speed 1 in a state of length
        /// 1.5 gives normalizedTime 2.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = StateLengths.FirstOrDefault(p => StringToHash(p.Key) == stateHash).Value;
            if (length <= 0f)
            {
                length = DefaultStateLength;
            }
            return new AnimatorStateInfo { shortNameHash = stateHash, length = length, normalizedTime = Elapsed() / length, speedMultiplier = 1f };
        }

        private void SendEvents()
        {
            if (!eventsDue || GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                return;
            eventsDue = false;
            foreach (string e in Events.Where(e => StringToHash(e.Split(':')[0]) == stateHash))
            {
                foreach (Component c in GetComponents<MonoBehaviour>())
                    Engine.Send(c, e.Split(':')[1]);
            }
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => Behaviours.Concat(StateMachines.SelectMany(m => m.Behaviours)).OfType<T>().ToArray();

        /// <summary>
        /// Any id is accepted and an unset one reads as false or 0, where Unity warns that the
        /// controller has no such parameter.
        /// </summary>
        public void SetBool(int id, bool value) => (bools ??= new Dictionary<int, bool>())[id] = value;
        public bool GetBool(int id) => bools != null && bools.TryGetValue(id, out var v) && v;
        public void SetFloat(string name, float value) => SetFloat(Named(name), value);
        public void SetFloat(int id, float value) => (floats ??= new Dictionary<int, float>())[id] = value;
        public float GetFloat(int id) => floats != null && floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => SetInteger(Named(name), value);
        public void SetInteger(int id, int value) => (integers ??= new Dictionary<int, int>())[id] = value;
        public int GetInteger(int id) => integers != null && integers.TryGetValue(id, out var v) ? v : 0;

        private int Named(string name)
        {
            namesSet ??= new List<string>();
            if (!namesSet.Contains(name))
            {
                namesSet.Add(name);
            }
            return StringToHash(name);
        }

        private float Elapsed() => stateElapsed + (Time.time - segmentStart) * speed;
    }

    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        public float frameRate = 60f;
        public bool legacy;
        internal Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            curves[relativePath + "/" + type.Name + "." + propertyName] = curve;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // Linear between keys (tangents are not drawn), held before the first key and after the last.
        public float Evaluate(float time)
        {
            int i = Array.FindIndex(keys, k => k.time > time);
            if (i <= 0)
                return i == 0 ? keys[0].value : keys[keys.Length - 1].value;
            Keyframe a = keys[i - 1], b = keys[i];
            return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
    }

    public class Animation : Behaviour
    {
        public List<string> Clips = new List<string>();

        [NonSerialized] private Dictionary<string, AnimationClip> added;

        [field: NonSerialized]
        public string LastPlayed { get; private set; }
        [NonSerialized] private AnimationClip playing;
        [NonSerialized] private float playStart;

        public void AddClip(AnimationClip clip, string newName)
        {
            (added ??= new Dictionary<string, AnimationClip>())[newName] = clip;
        }

        public int GetClipCount() => ClipNames().Count();

        public bool Play(string animation)
        {
            if (!ClipNames().Contains(animation))
            {
                return false;
            }
            LastPlayed = animation;
            // Only a clip given through AddClip moves anything. A name taken from Clips is just
            // recorded, while Unity would play that clip.
            playing = added != null && added.TryGetValue(animation, out AnimationClip clip) ? clip : null;
            playStart = Time.time;
            return true;
        }

        // The position properties a curve binds to: a Transform's local position, a RectTransform's anchored position.
        private static readonly string[] PositionBindings = { "/Transform.localPosition.", "/RectTransform.m_AnchoredPosition." };

        // An added clip's position curves (Transform "localPosition.x", RectTransform "m_AnchoredPosition.y", the same here)
        // move the Transform; a curve bound to a property its type lacks (a Transform's "m_AnchoredPosition.x") moves nothing.
        private void Update()
        {
            if (playing == null)
                return;
            float t = Time.time - playStart;
            foreach (KeyValuePair<string, AnimationCurve> curve in playing.curves)
            {
                // Only position curves take effect here, while Unity animates every property that
                // the clip's curves bind.
                if (!PositionBindings.Any(b => curve.Key.Contains(b)))
                    continue;
                Vector3 p = transform.localPosition;
                float v = curve.Value.Evaluate(t);
                char axis = curve.Key[curve.Key.Length - 1];
                transform.localPosition = new Vector3(axis == 'x' ? v : p.x, axis == 'y' ? v : p.y, axis == 'z' ? v : p.z);
            }
            if (playing.curves.Values.All(c => t >= c.keys[c.keys.Length - 1].time))
                playing = null;
        }

        private IEnumerable<string> ClipNames() => added == null ? Clips : Clips.Union(added.Keys);
    }
}
