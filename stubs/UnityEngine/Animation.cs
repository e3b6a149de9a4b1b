// Stand-in for Unity's animation, materials and particles. There is no skeleton or mesh: a legacy
// Animation plays its default clip on its first frame (playAutomatically), before the scripts'
// Start; its states keep their time, which advances with the frames at their speed (after
// Update, before LateUpdate), stop at the clip's end by the wrap mode and call the clip's events
// on the object's scripts; a copy keeps its clips. The Animator and its state behaviours are
// only the types that scripts name. Materials are names; particles keep their settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

  public sealed class AnimationEvent
  {
    public float time { get; set; }
    public string functionName { get; set; }
  }

  public class AnimationClip : Object
  {
    internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

    public float length { get; internal set; }
    public WrapMode wrapMode { get; set; }

    public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }
  }

  [Serializable]
  public sealed class AnimationState
  {
    internal bool playing;

    public string name { get; internal set; }
    public AnimationClip clip { get; internal set; }
    public float speed { get; set; } = 1f;
    public float time { get; set; }
    public int layer { get; set; }
    public float weight { get; set; } = 1f;
    public WrapMode wrapMode { get; set; }
    public float length { get { return clip.length; } }
    public float normalizedTime
    {
      get { return length > 0f ? time / length : 0f; }
      set { time = value * length; }
    }

    public static implicit operator bool(AnimationState state) { return state != null; }
  }

  public class Animation : Behaviour, IEnumerable
  {
    List<AnimationState> states = new List<AnimationState>();
    internal bool started;

    public AnimationClip clip { get; set; }
    public bool playAutomatically { get; set; } = true;
    public bool isPlaying { get { return states.Any(s => s.playing); } }

    public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

    public void AddClip(AnimationClip clip, string newName)
    {
      states.RemoveAll(s => s.name == newName);
      states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
      if(this.clip == null)
      {
        this.clip = clip;
      }
    }

    public bool Play() { return clip != null && Play(states.First(s => s.clip == clip).name); }

    /// <summary>Stops the other states of its layer; a state that ended starts again from its start or end.</summary>
    public bool Play(string animation)
    {
      AnimationState state = this[animation];
      if(state == null)
      {
        return false;
      }
      foreach(AnimationState other in states.Where(s => s != state && s.layer == state.layer))
      {
        other.playing = false;
      }
      state.playing = true;
      return true;
    }

    public int GetClipCount() { return states.Count; }

    public bool IsPlaying(string name)
    {
      AnimationState state = this[name];
      return state != null && state.playing;
    }

    public void Stop()
    {
      foreach(AnimationState state in states)
      {
        state.playing = false;
        state.time = 0f;
      }
    }

    public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

    internal void Advance(float deltaTime)
    {
      foreach(AnimationState state in states.Where(s => s.playing).ToArray())
      {
        float from = state.time;
        state.time += deltaTime * state.speed;
        bool ended = state.speed >= 0f ? state.time >= state.length : state.time <= 0f;
        WrapMode wrap = state.wrapMode;
        if(ended && wrap == WrapMode.Loop)
        {
          state.time = state.length > 0f ? ((state.time % state.length) + state.length) % state.length : 0f;
        }
        else if(ended)
        {
          state.time = Mathf.Clamp(state.time, 0f, state.length);
        }
        foreach(AnimationEvent evt in state.clip.eventList.Where(e => Mathf.Min(from, state.time) <= e.time && e.time <= Mathf.Max(from, state.time) && e.time != from).ToArray())
        {
          foreach(MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
          {
            Host.SendMessageTo(behaviour, evt.functionName, null);
          }
        }
        if(ended && wrap != WrapMode.Loop && wrap != WrapMode.ClampForever)
        {
          state.playing = false;
          state.time = state.speed >= 0f ? 0f : state.length;
        }
      }
    }
  }

  public struct AnimatorStateInfo
  {
  }

  public abstract class StateMachineBehaviour : ScriptableObject
  {
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
  }

  public class Animator : Behaviour
  {
  }

  public class Material : Object
  {
    public Material(Material source) { name = source.name; }
    internal Material(string name) { this.name = name; }
  }

  public class ParticleSystem : Component
  {
    public float playbackSpeed { get; set; } = 1f;
  }
}
