using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Soltanor.com.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void MainWindowShowsInviteInItsPanel()
        {
            var main = new Form2();
            main.Show();
            ((Button)main.Controls.Find("button4", true)[0]).PerformClick();
            var panel = main.Controls.Find("panel1", true)[0];
            var invite = Assert.IsType<Invite>(panel.Controls.Cast<Control>().Single());
            Assert.Equal("Invite", invite.label1.Text);
            Assert.True(invite.Visible);
        }
    }
}
