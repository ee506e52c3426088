// Stand-in for the game engine's animation system (UnityEngine): an Animator with parameters and IK
// goals, and a controller asset whose states the host gives. No clip is played: a state is a tag, a
// layer and a length; it is entered when its parameters turn on and ends after its length.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public struct AnimatorStateInfo
    {
        public int tagHash;
        public float normalizedTime;
    }

    public class RuntimeAnimatorController : Object
    {
        public class State
        {
            public string tag;
            public int layer;
            public float length;
            public string[] conditions;
        }
        public readonly List<State> states = new List<State>();

        /// <summary>A state with this tag on the layer, entered when every condition parameter is on
        /// (a true bool, a set trigger, a nonzero number) and left after length seconds.</summary>
        public RuntimeAnimatorController AddState(string tag, int layer, float length, params string[] conditions)
        {
            states.Add(new State { tag = tag, layer = layer, length = length, conditions = conditions });
            return this;
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controller;
        public float speed = 1;
        public bool applyRootMotion = true;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<int, (RuntimeAnimatorController.State state, float time)> layers = new Dictionary<int, (RuntimeAnimatorController.State, float)>();
        readonly Dictionary<AvatarIKGoal, (Vector3 position, Quaternion rotation, float positionWeight, float rotationWeight)> ik =
            new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; layers.Clear(); }
        }

        /// <summary>No clip moves the root here, so the root motion of a frame is none.</summary>
        public Vector3 deltaPosition => Vector3.zero;

        public static int StringToHash(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) =>
            floats[name] = Mathf.Lerp(GetFloat(name), value, dampTime > 0 ? deltaTime / dampTime : 1);
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetTrigger(string name) => triggers.Add(name);

        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { var g = IK(goal); g.position = position; ik[goal] = g; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) { var g = IK(goal); g.rotation = rotation; ik[goal] = g; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) { var g = IK(goal); g.positionWeight = weight; ik[goal] = g; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float weight) { var g = IK(goal); g.rotationWeight = weight; ik[goal] = g; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) => IK(goal).position;
        public float GetIKPositionWeight(AvatarIKGoal goal) => IK(goal).positionWeight;
        (Vector3 position, Quaternion rotation, float positionWeight, float rotationWeight) IK(AvatarIKGoal goal) =>
            ik.TryGetValue(goal, out var g) ? g : (Vector3.zero, Quaternion.identity, 0f, 0f);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            layers.TryGetValue(layerIndex, out var l) && l.state != null
                ? new AnimatorStateInfo { tagHash = StringToHash(l.state.tag), normalizedTime = l.time / l.state.length }
                : new AnimatorStateInfo();

        /// <summary>States switch at once: there is no cross-fade to be in.</summary>
        public bool IsInTransition(int layerIndex) => false;

        bool On(string p) => GetBool(p) || triggers.Contains(p) || GetInteger(p) != 0 || GetFloat(p) > 0;

        /// <summary>One frame of the state machine, then the animation messages to this object's scripts.</summary>
        internal void Advance(float deltaTime)
        {
            if (controller == null) return;
            foreach (int layer in controller.states.Select(s => s.layer).Distinct())
            {
                layers.TryGetValue(layer, out var current);
                if (current.state != null)
                {
                    current.time += deltaTime * speed;
                    if (current.time >= current.state.length) current = default;
                }
                if (current.state == null)
                {
                    var next = controller.states.FirstOrDefault(s => s.layer == layer && s.conditions.All(On));
                    if (next != null)
                    {
                        current = (next, 0f);
                        foreach (var c in next.conditions) triggers.Remove(c);
                    }
                }
                layers[layer] = current;
            }
            foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(b, "OnAnimatorMove", null);
                Engine.Send(b, "OnAnimatorIK", 0);
            }
        }
    }
}
