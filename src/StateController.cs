/*
 * Maps animator state hashes to values of the enum T and hands them to the abstract
 * EnterStateCallback that subclasses implement. Awake builds the hash table, so subclasses that
 * override Awake must call it. When ensureSingleStateCall is true, each state is locked for its
 * clip length, and repeat entries within that window are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class StateController<T>:MonoBehaviour
{
    private Dictionary<int, T> stateHashes;
    private Dictionary<T, bool> stateHashesLocked;
    private bool stateChangeLocked;
    
    protected virtual void Awake() {
        stateHashes = getStateHashes();
        this.stateHashesLocked = new Dictionary<T, bool>();
    }

    public void EnterStateCallback(int stateHash, float length) 
    {
        if (this.ensureSingleStateCall)
        {
            StartCoroutine(this.callState(this.translateHash(stateHash), length));
        }
        else
        {
            this.EnterStateCallback(translateHash(stateHash), length);
        }
    }

    protected abstract bool ensureSingleStateCall { get; }

    /// <summary>
    /// Example: a 1.2 s state locks its enum value for 1.2 s plus one frame. Entries within that
    /// time start this coroutine but do nothing.
    /// </summary>
    private IEnumerator callState(T state, float length)
    {
        if (!this.stateHashesLocked.ContainsKey(state))
        {
            this.stateHashesLocked.Add(state, false);
        }
        if (!this.stateHashesLocked[state])
        {
            this.stateHashesLocked[state] = true;
            this.EnterStateCallback(state, length);
            yield return new WaitForSeconds(length);
            yield return null;
            this.stateHashesLocked[state] = false;
        }
    }

    public abstract void EnterStateCallback(T state, float length);

    private Dictionary<int, T> getStateHashes()
    {
        Dictionary<int, T> stateHashes = new Dictionary<int, T>();
        foreach (T state in System.Enum.GetValues(typeof(T)))
        {
            // Only Base Layer states are named this way, so enum value Idle maps to the hash of
            // "Base Layer.Idle". T must be an enum, or GetValues throws.
            stateHashes.Add(
                Animator.StringToHash("Base Layer." + state.ToString()), state
                );
        }
        return stateHashes;
    }

    protected T translateHash(int stateHash) 
    {
        if(stateHashes.ContainsKey(stateHash))
            return stateHashes[stateHash];
        // Unknown hashes, such as states on other layers, become default(T).
        return default(T);
    }

    protected IEnumerator executeDelayed(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action.Invoke();
    }

}
