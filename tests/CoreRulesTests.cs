/*
 * Checks core rules that need no scene: settings clamps and flags read from PlayerPrefs, grid
 * neighbours and distance, and the usable's use and cooldown counter. It also covers CSV parsing,
 * the physics layer checks and masks, and which interactions are available without a character.
 * Each class stands alone. SettingsTests wipes PlayerPrefs in its constructor so values stored by
 * other tests cannot leak in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    public SettingsTests()
    {
        TestEnvironment.Init();
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void StoredValuesAreClampedOnReadOnly()
    {
        // Out-of-range values are stored as given and clamped only when read: 12 reads as 10, 0.8
        // as 0.5 and 0 as 0.05, while the raw DeadZone key still holds 0.8.
        Settings.MovementSpeed = 12;
        Settings.DeadZone = 0.8f;
        Settings.ReticleSpeed = 0f;
        Assert.Equal(10f, Settings.MovementSpeed);
        Assert.Equal(0.5f, Settings.DeadZone);
        Assert.Equal(0.05f, Settings.ReticleSpeed);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("DeadZone"));
    }

    [Fact]
    public void ScreenshakeCountsAnyNonzeroAsOnWhileReverseDragNeedsOne()
    {
        // Both flags are stored as 2: DoScreenshake reads any nonzero as on, while ReverseDrag
        // reads 2 as off.
        PlayerPrefs.SetInt("DoScreenshake", 2);
        PlayerPrefs.SetInt("ReverseDrag", 2);
        Assert.True(Settings.DoScreenshake);
        Assert.False(Settings.ReverseDrag);
    }
}

public class GridVectorTests
{
    [Fact]
    public void NeighboursAreTheEightSurroundingCells()
    {
        var origin = new GridVector(4, 4);
        // Adding every offset to (4,4) must give 8 distinct cells, each at distance 1 from the
        // origin.
        var cells = GridVector.NeighborOffsets.Select(o => origin + o).ToList();
        Assert.Equal(8, cells.Distinct().Count());
        Assert.All(cells, c => Assert.Equal(1, GridVector.Distance(origin, c)));
    }

    [Fact]
    public void DistanceIsChebyshev()
    {
        // The distance is the larger axis difference: (0,0) to (3,1) is max(3,1)=3, and (2,-1) to
        // (-3,1) is max(5,2)=5.
        Assert.Equal(3, GridVector.Distance(new GridVector(0, 0), new GridVector(3, 1)));
        Assert.Equal(5, GridVector.Distance(new GridVector(2, -1), new GridVector(-3, 1)));
    }
}

public class UsableManagerTests
{
    [Fact]
    public void CooldownCountsFromTheEndOfTheEffect()
    {
        // TurnsLeft 3 is the effect's length and Use leaves it at 3. Four Increments keep the
        // usable blocked and the fifth brings TurnsLeft to 0, so 3 effect turns plus 2 cooldown
        // turns pass before reuse.
        var usable = new UsableManager { Cooldown = 2, TurnsLeft = 3 };
        Assert.True(usable.CanUse());
        usable.Use();
        Assert.Equal(3, usable.TurnsLeft);
        for (int i = 0; i < 4; i++)
        {
            usable.Increment();
            Assert.False(usable.CanUse());
        }
        usable.Increment();
        Assert.Equal(0, usable.TurnsLeft);
        Assert.True(usable.CanUse());
    }

    [Fact]
    public void AnInstantUseWithACooldownWaitsOutItsCooldown()
    {
        // With no TurnsLeft the use is instant, so the two Increments after Use are the Cooldown
        // of 2 alone.
        var usable = new UsableManager { Cooldown = 2 };
        usable.Reset();
        usable.Use();
        Assert.False(usable.CanUse());
        usable.Increment();
        Assert.False(usable.CanUse());
        usable.Increment();
        Assert.True(usable.CanUse());
    }

    [Fact]
    public void UsesRunOutAndResetRestoresThem()
    {
        // Uses 2: the first Use leaves one, the second runs out, and Reset puts the count back to
        // 2.
        var usable = new UsableManager { Uses = 2 };
        usable.Reset();
        usable.Use();
        Assert.True(usable.CanUse());
        usable.Use();
        Assert.False(usable.CanUse());
        usable.Reset();
        Assert.Equal(2, usable.Uses);
    }
}

public class CSVReaderTests
{
    [Fact]
    public void QuotedCommasStayAndRepeatedHeadersCollectValues()
    {
        // The header repeats tag, and the quoted comma stays inside one field. The row with an
        // empty first field is dropped. Lee's empty tag value is not collected, which leaves only
        // c.
        var rows = CSVReader.Read("name,tag,tag\n\"Smith, J\",a,b\n,skipped,row\nLee,,c");
        Assert.Equal(2, rows.Count);
        Assert.Equal("Smith, J", rows[0]["name"]);
        Assert.Equal(new List<string> { "a", "b" }, rows[0]["tag"]);
        Assert.Equal(new List<string> { "c" }, rows[1]["tag"]);
    }

    [Fact]
    public void HeaderOnlyGivesNoRows()
    {
        // A header with no data lines gives an empty result.
        Assert.Empty(CSVReader.Read("a,b"));
    }
}

public class LayersTests
{
    [Fact]
    public void WalkingAndAreaAttacksAreBlockedByDifferentLayers()
    {
        // The Enemy layer must resolve to a real index, not -1.
        Assert.NotEqual(-1, Layers.Enemy);
        // Enemies block walking but can be hit by area attacks; doors are walkable; water is
        // walkable but cannot be hit by area attacks.
        Assert.False(Layers.IsWalkable(Layers.Enemy));
        Assert.True(Layers.IsAreaAttackable(Layers.Enemy));
        Assert.True(Layers.IsWalkable(Layers.Door));
        Assert.False(Layers.IsAreaAttackable(Layers.Water));
        Assert.True(Layers.IsWalkable(Layers.Water));
    }

    [Fact]
    public void ObstructionMaskHoldsExactlyTheObstructionLayers()
    {
        int mask = Layers.GetObstructionLayers();
        // Each of the 32 layer bits must be set exactly when IsObstruction holds for that layer.
        for (int layer = 0; layer < 32; layer++)
            Assert.Equal(Layers.IsObstruction(layer), (mask & (1 << layer)) != 0);
        // << binds tighter than |, so this is the wall and ceiling collision bits together and
        // nothing else.
        Assert.Equal(1 << Layers.WallCollision | 1 << Layers.CeilingCollision, Layers.GetAreaAttackLayers());
    }
}

public class InteractionAssetTests
{
    [Fact]
    public void TheAlwaysAvailableInteractionsNeedNoCharacter()
    {
        // Each of these five types must report interactable when given a null character.
        foreach (Interaction type in new[] { Interaction.Destroy, Interaction.Path, Interaction.Critical, Interaction.PathReset, Interaction.Auto })
        {
            InteractionAsset asset = ScriptableObject.CreateInstance<InteractionAsset>();
            asset.Type = type;
            Assert.True(asset.IsInteractable(null));
        }
    }
}
