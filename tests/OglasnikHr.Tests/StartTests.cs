/*
 * Opens the tool from the menu and, once its first log entry is in, checks the English labels, the
 * four categories and the ready message.
 */
using Obsalin;
using Sunny.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void MenuOpensToolTranslatedWithCategoriesAndLists()
    {
        var form = Ui.Open();
        try
        {
            Ui.Until(() => Ui.Get<LogView>(form, "Log").Datas.Count == 1);
            Ui.Run(() =>
            {
                Assert.Equal("Category", Ui.Get<UILabel>(form, "LblCategory").Text);
                Assert.Equal("Logs", Ui.Get<System.Windows.Forms.TabPage>(form, "TabLogs").Text);
                Assert.Equal("Start", Ui.Get<UISymbolButton>(form, "BtnProses").Text);
                Assert.Equal(4, Ui.Get<UIComboBox>(form, "Category").Items.Count);
                Assert.Equal("Ready to start.", Ui.Get<LogView>(form, "Log").Datas[0].Message);
            });
        }
        finally { Ui.CloseAll(); }
    }
}
