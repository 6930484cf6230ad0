/*
 * Runs the game on a short command script through Run.Game and checks its printed output: an empty
 * error stream, the loading texts, then the lobby's tabs, score line, gold, banner and sound. The
 * second test runs the same script with a Korean locale and expects the Korean texts.
 */
using Xunit;

public class StartTests
{
    /// <summary>
    /// The preload screen is shown after 0.1 s; after 2.5 s more, UIManager is shown for the lobby
    /// assertions.
    /// </summary>
    const string Commands = "wait 0.1\nshow PreLoad\nwait 2.5\nshow UIManager\n";

    [Fact]
    public void LoadingScreenThenLobbyInEnglish()
    {
        Run run = Run.Game(Commands);
        Assert.Equal("", run.Err);
        Assert.Contains("text_1 \"Loading...\"", run.Out);
        Assert.Contains("text_2 \"Tip: fire with Q and blink with E!\"", run.Out);
        foreach (string tab in new[] { "btn_Main \"Main\"", "btn_Upgrade \"Upgrade\"", "btn_Shop \"Shop\"", "btn_OtherGame \"Other Games\"", "btn_Setting \"Settings\"", "btn_Ranking \"Ranking\"" })
            Assert.Contains(tab, run.Out);
        Assert.Contains("  Main\n", run.Out);
        Assert.Contains("BattleScore \"0 Wins / 0 Losses / 0 Stages Cleared\\nWin/Loss: 0\"", run.Out);
        Assert.Contains("txt_IP \"500\"", run.Out);
        Assert.Contains("Ad banner shown", run.Out);
        Assert.Contains("Sound Lobby", run.Out);
    }

    [Fact]
    public void KoreanSystemLanguageUsesTheKoreanTexts()
    {
        // The script is unchanged; only the lang argument differs from the English test.
        Run run = Run.Game(Commands, lang: "ko_KR.UTF-8");
        Assert.Equal("", run.Err);
        Assert.Contains("text_1 \"로딩 중...\"", run.Out);
        Assert.Contains("btn_Main \"메인\"", run.Out);
        Assert.Contains("BattleScore \"0승 0패 0스테이지 돌파\\n승패 비율: 0\"", run.Out);
    }
}
