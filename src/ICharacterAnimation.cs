/// <summary>
/// Wraps named animator parameters of bool, float and int type, plus a way to set playback speed.
/// </summary>
public interface ICharacterAnimation
{
    void SetBool(string name, bool value);
    void SetFloat(string name, float value);
    void SetInteger(string name, int value);
    void SetAnimationSpeed(float speed);

    bool GetBool(string name);
    float GetFloat(string name);
    int GetInteger(string name);
}
