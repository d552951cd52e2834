/*
 * Pairs an entity with its DialogTree and starts a conversation, optionally at an id.
 */
using Dialog;

public interface IConversation
{
    IEntity Entity { get; set; }
    DialogTree Dialog { get; }

    void StartConversation(string id = null);

    bool CanInteract { get; }
}
