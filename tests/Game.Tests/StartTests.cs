using System;
using UnityEngine;
using Xunit;

/// <summary>J1 launch, J2 play, J3 shoot, J6 end of shot, J10 replay.</summary>
public class StartTests : GameTest {
    [Fact]
    public void PlayPutsTheFirstBallSwingingAtHomeAndBringsInTheFirstRow () {
        Play ();

        Vector3 before = gm.FirstBall.transform.localPosition;
        Host.Frame ();
        Vector3 home = gm.FirstBall.transform.localPosition;
        Assert.NotEqual (before, home);
        Assert.Equal (100, Vector3.Distance (home, new Vector3 (0, 200, 0)), 2);
        Assert.Equal ("x1", gm.OnlyNumberOfTextUsed.GetComponent<TextMesh> ().text);
        Assert.Equal ("1", gm.currentScoreText.text);
        Assert.Equal ("0", gm.HighScoreText.text);
        Assert.True (gm.FirstGamePlayHelp.activeSelf);
        Assert.Equal (gm.yPositions[0], RowAt (0).transform.localPosition.y);
    }
}
