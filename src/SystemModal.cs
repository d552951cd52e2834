/*
 * Shows the save-slot grid: one load/delete slot per filled entry in GameState's SaveSlots and one
 * new-game slot per empty entry. Slot clicks raise game events, most of them behind a confirm
 * dialog. Every action that changes the slots calls Startup to rebuild the grid from scratch.
 * Cancelling a new game rebuilds one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using GameEvents;
using UnityEngine;
using static GameEvents.Events;

public class SystemModal : ItemGrid
{
    [SerializeField] private GameObject newSlotPrefab;
    [SerializeField] private PoolManager.Object newSlotPoolType;

    protected override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {
        instance.AddListener<CancelNewGameEvent>(onCancelNewGame);
    }

    private void OnDisable()
    {
        instance.RemoveListener<CancelNewGameEvent>(onCancelNewGame);
    }

    private void onCancelNewGame(CancelNewGameEvent e)
    {
        StartCoroutine(reset());
    }

    /// <summary>
    /// Waits one frame before rebuilding.
    /// </summary>
    private IEnumerator reset()
    {
        yield return null;
        Startup();
    }

    /// <summary>
    /// Each old child receives a Reset message before it is destroyed. The message uses the default
    /// option, so every child needs a receiver for it. DetachChildren empties parent right away,
    /// because Destroy only takes effect at the end of the frame.
    /// </summary>
    public void Startup()
    {
        foreach (Transform child in parent)
        {
            if (child.gameObject != null)
            {
                child.gameObject.SendMessage("Reset");
                Destroy(child.gameObject);
            }
        }

        parent.DetachChildren();

        foreach (var save in GameState.instance.SaveSlots)
        {
            if (save != null)
            {
                addSaveSlot(save);
            }
            else
            {
                addNewSlot();
            }
        }
    }

    private void addSaveSlot(SaveData save)
    {
        var slot = addToGrid().GetComponent<SlotSaveData>();
        slot.OnLoadClicked += onLoadClicked;
        slot.OnDeleteClicked += onDeleteClicked;
        slot.SetSaveData(save);
    }

    private void addNewSlot()
    {
        // Empty slots use their own prefab and pool type. Filled slots use the grid's default
        // item.
        var slot = addToGrid(newSlotPrefab, newSlotPoolType).GetComponent<SlotNewGame>();
        slot.OnNewClicked += onNewClicked;
        slot.OnSaveClicked += onSaveClicked;
    }

    /// <summary>
    /// When the tutorial can be skipped, the player chooses. OK ("Skip") gives tutorial false, and
    /// the cancel button ("Prologue") gives true. Otherwise the tutorial is always played.
    /// </summary>
    private void startGame(int slot)
    {
        if (GameState.instance.CanSkipTutorial)
        {
            instance.Raise(new OpenConfirmEvent
            {
                Message = "Would you like to play the Prologue?",
                OKButton = "Skip",
                CancelButton = "Prologue",
                Action = (bool skip) => startGame(slot, !skip),
                ShowClose = true
            });
        }
        else
        {
            startGame(slot, true);
        }
    }

    private void startGame(int slot, bool tutorial)
    {
        Debug.LogFormat("startGame in slot {0} tutorial {1}", slot, tutorial);
        instance.Raise(new StartGameEvent {Type = GameManager.GameType.New, Tutorial = tutorial, SaveSlot = slot});
        Startup();
    }

    /// <summary>
    /// Saving is allowed only into a slot that cannot be loaded. A loadable slot gets an alert
    /// instead.
    /// </summary>
    private void onSaveClicked(int slot)
    {
        if (!GameState.CanLoad(slot))
        {
            instance.Raise(new CreateSaveEvent {SaveSlot = slot});
            Startup();
        }
        else
        {
            instance.Raise(new OpenAlertEvent {Message = "Unable to save in that slot"});
        }
    }

    /// <summary>
    /// A slot that can already be loaded asks before being overwritten. An empty one starts right
    /// away.
    /// </summary>
    private void onNewClicked(int slot)
    {
        if (GameState.CanLoad(slot))
        {
            instance.Raise(new OpenConfirmEvent
            {
                Message = "This will overwrite your previous save data. Are you sure?",
                OKButton = "New Game",
                Action = (confirmed) =>
                {
                    if (confirmed)
                    {
                        startGame(slot);
                    }
                }
            });
        }
        else
        {
            startGame(slot);
        }
    }

    /// <summary>
    /// A confirm dialog appears only outside the title scene and only for a loadable slot. Every
    /// other case continues the game immediately.
    /// </summary>
    private void onLoadClicked(int slot)
    {
        if (GameState.CanLoad(slot) && !GameManager.IsTitleScene)
        {
            instance.Raise(new OpenConfirmEvent
            {
                Message = "Loading will lose any unsaved progress. Are you sure?",
                OKButton = "Load Game",
                Action = (confirmed) =>
                {
                    if (confirmed)
                    {
                        instance.Raise(new StartGameEvent
                        {
                            Type = GameManager.GameType.Continue,
                            SaveSlot = slot
                        });
                    }
                }
            });
        }
        else
        {
            instance.Raise(new StartGameEvent
            {
                Type = GameManager.GameType.Continue,
                SaveSlot = slot
            });
        }
    }

    /// <summary>
    /// Deleting is allowed on the title scene, or when the slot's save is not the current SaveData
    /// object (compared by reference). Otherwise the player gets an alert.
    /// </summary>
    private void onDeleteClicked(int slot)
    {
        if (GameManager.IsTitleScene || GameState.instance.SaveData != GameState.instance.SaveSlots[slot])
        {
            instance.Raise(new OpenConfirmEvent
            {
                Message = "Are you sure you want to <color=#FF4949>delete</color> the save?",
                OKButton = "<color=#FF4949>Delete Game</color>",
                Action = (confirmed) =>
                {
                    if (confirmed)
                    {
                        instance.Raise(new DeleteSaveEvent {SaveSlot = slot});
                        Startup();
                    }
                }
            });
        }
        else
        {
            instance.Raise(new OpenAlertEvent {Message = "You can't delete your current game."});
        }
    }
}
