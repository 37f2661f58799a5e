/*
 * Drives Mainwindow_model as the window would: choose seconds, rows and columns from its combo
 * lists, fire the start command, then watch the cells. Cells light and go dark without the test
 * thread's help, so checks poll with SpinWait.SpinUntil, capped at ten seconds.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using test_contents;
using Xunit;

public class Mainwindow_modelTests
{
    const int Timeout = 10000;

    static Mainwindow_model Start(int rows, int columns, int seconds = 3)
    {
        var model = new Mainwindow_model();
        // First throws unless the combo lists offer that numData, so sizes must be among the
        // options.
        model.ctrl_Combo_sec = model.sec_ComboVirtualzation.First(c => c.numData == seconds);
        model.ctrl_Combo_row = model.cnt_ComboVirtualzation.First(c => c.numData == rows);
        model.ctrl_Combo_col = model.cnt_ComboVirtualzation.First(c => c.numData == columns);
        model.ClickCommand.Execute("PARAM_START");
        return model;
    }

    [Fact]
    public void Start_builds_the_grid_and_lights_each_cell_in_turn_until_clicked()
    {
        var model = Start(2, 3);

        Assert.Equal(new uint[] { 1, 2, 3, 4, 5, 6 }, model.target_object_bag.Select(c => c.index));
        foreach (var cell in model.target_object_bag.ToList())
        {
            Assert.True(SpinWait.SpinUntil(() => cell.isworking, Timeout));
            // Only the current cell may be lit at any moment.
            Assert.Equal(new[] { cell }, model.target_object_bag.Where(c => c.isworking));
            cell.ClickCommand.Execute("PARAM_BTN_CLICK");
        }
        // Clicking the last cell ends the run: the title changes and the model stops working.
        Assert.True(SpinWait.SpinUntil(() => model.title_msg == "감사합니다.", Timeout));
        Assert.False(model.isworking);
    }

    [Fact]
    public void A_cell_nobody_clicks_stays_lit_for_the_chosen_seconds()
    {
        var model = Start(1, 2, seconds: 3);
        var first = model.target_object_bag[0];
        var second = model.target_object_bag[1];

        Assert.True(SpinWait.SpinUntil(() => first.isworking, Timeout));
        var lit = Stopwatch.StartNew();
        Assert.True(SpinWait.SpinUntil(() => second.isworking, Timeout));
        // With three seconds chosen, the gap should be near three; the range allows for polling
        // and scheduling delay.
        Assert.InRange(lit.Elapsed.TotalSeconds, 2.5, 6);
        Assert.False(first.isworking);
        // Clicking the last cell lets the run finish.
        second.ClickCommand.Execute("PARAM_BTN_CLICK");
    }

    [Fact]
    public void Other_parameters_and_clicks_on_cells_not_yet_run_do_nothing()
    {
        var model = new Mainwindow_model();
        var cells = model.target_object_bag.ToList();
        model.ctrl_Combo_row = model.cnt_ComboVirtualzation.First(c => c.numData == 2);
        // Choosing a row count and sending the click parameter to the model neither rebuilds the
        // grid nor starts a run.
        model.ClickCommand.Execute("PARAM_BTN_CLICK");
        Assert.Equal(cells, model.target_object_bag);
        Assert.False(model.isworking);

        model = Start(1, 2);
        var first = model.target_object_bag[0];
        var second = model.target_object_bag[1];
        Assert.True(SpinWait.SpinUntil(() => first.isworking, Timeout));
        second.ClickCommand.Execute("PARAM_BTN_CLICK");
        // The pause gives any wrong advance time to show.
        Thread.Sleep(300);
        Assert.True(first.isworking);
        Assert.False(second.isworking);

        first.ClickCommand.Execute("PARAM_BTN_CLICK");
        Assert.True(SpinWait.SpinUntil(() => second.isworking, Timeout));
        Thread.Sleep(300);
        Assert.True(second.isworking);
        second.ClickCommand.Execute("PARAM_BTN_CLICK");
    }
}
