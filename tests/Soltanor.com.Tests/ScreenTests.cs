/*
 * Tests the screens that Form2 hosts, running against the stub site server. Each test writes a
 * member's login into the shared settings and opens the main window. It then clicks one of the
 * window's buttons and inspects the screen placed in panel1 through its labels, pictures and
 * nested panels. Because the class belongs to the "site" collection, all tests share the one
 * SiteServer and run one at a time.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Soltanor.com.Tests.SiteServer;

namespace Soltanor.com.Tests
{
    /// <summary>
    /// Joining this collection supplies the SiteServer fixture, so the stub server is already
    /// running and its URL is in the settings before any test starts.
    /// </summary>
    [Collection("site")]
    public class ScreenTests
    {
        [Fact]
        public void MainWindowShowsInviteInItsPanel()
        {
            // Open returns the single control in panel1, so this type check also proves the Invite
            // button left exactly one screen there.
            var invite = Assert.IsType<Invite>(Open("button4"));
            Assert.Equal("Invite", invite.label1.Text);
            Assert.True(invite.Visible);
        }

        [Fact]
        public void BrowseListsTheOtherMembersWithPhotoOrNoPhotoPicture()
        {
            LogIn("1", "k1", "anna-pass");
            var browse = Assert.IsType<Browse>(Open("button1"));
            // Texts walks controls depth-first, so the screen's own title "Browse" comes after the
            // member names, and the logged-in member is not listed.
            Assert.Equal(new[] { "Bram", "Chris", "Dana", "Browse" }, Texts(browse));
            var pictures = All(browse).OfType<PictureBox>().Select(p => p.ImageLocation).ToArray();
            Assert.Equal(new[] { "i/nophoto.png", "photos/3.png", "i/nophoto.png" }, pictures.Select(p => p.Substring(Properties.Settings.Default.site.Length)));
        }

        [Fact]
        public void FriendsListsTheUsersFriends()
        {
            LogIn("2", "k2", "bram-pass");
            var friends = Assert.IsType<Friends>(Open("button2"));
            Assert.Equal(new[] { "Anna", "Chris", "Friends" }, Texts(friends));
        }

        [Fact]
        public void BrowseFriendsAndMessagesShowNobodyForAWrongPass()
        {
            LogIn("1", "k1", "wrong");
            // With a wrong pass, each screen is left with only its title label.
            Assert.Equal(new[] { "Browse" }, Texts(Open("button1")));
            Assert.Equal(new[] { "Friends" }, Texts(Open("button2")));
            // No rooms, and the empty room opened first shows no messages.
            Assert.Equal(new[] { "", "Messages" }, Texts(Open("button3")));
        }

        [Fact]
        public void MessagesListsTheRoomsAndOpensTheFirst()
        {
            LogIn("1", "k1", "anna-pass");
            var messages = Assert.IsType<Messages>(Open("button3"));
            // The true argument makes Find search nested controls; flowLayoutPanel2 holds one
            // Panel per room.
            var rooms = messages.Controls.Find("flowLayoutPanel2", true)[0].Controls.Cast<Panel>().ToArray();
            // Newest first; a private room is named without the user, a group room with everybody.
            Assert.Equal(new[] { "Bram", "Hi Anna", "2026-12-01 10:05", "1" }, rooms[0].Controls.OfType<Label>().Select(l => l.Text));
            Assert.Equal(new[] { "AnnaBramChris", "Thanks Chris", "2026-11-30 09:10", "0" }, rooms[1].Controls.OfType<Label>().Select(l => l.Text));
            // The private room shows one picture, while the group room of three members shows
            // three.
            Assert.Equal(1, rooms[0].Controls.OfType<PictureBox>().Count());
            Assert.Equal(3, rooms[1].Controls.OfType<PictureBox>().Count());
            // The unread badge shows only where there is something new.
            Assert.True(rooms[0].Controls.OfType<Label>().Last().Visible);
            Assert.False(rooms[1].Controls.OfType<Label>().Last().Visible);
            // flowLayoutPanel1 holds the opened room view, and Single fails unless there is
            // exactly one.
            var room = messages.Controls.Find("flowLayoutPanel1", true)[0].Controls.Cast<Control>().Single();
            Assert.Equal(new[] { "Hi Bram", "Hi Anna" }, Texts(Assert.IsType<MessagesRidP>(room.Controls[0])));
            // Opening the first room also sets label2 to that room's name.
            Assert.Equal("Bram", messages.Controls.Find("label2", true)[0].Text);
        }

        [Fact]
        public void AClickOnARoomsPanelNameOrPhotoOpensIt()
        {
            LogIn("2", "k2", "bram-pass");
            var messages = Assert.IsType<Messages>(Open("button3"));
            var rooms = messages.Controls.Find("flowLayoutPanel2", true)[0].Controls.Cast<Panel>().ToArray();
            var roomPanel = messages.Controls.Find("flowLayoutPanel1", true)[0];

            // Clicks go to the room panel, then a name label, then a picture, covering every way
            // of opening a room; for this member rooms[1] is the group room.
            Click(rooms[1]);
            // A former member's message comes without a photo.
            Assert.Equal(new[] { "Welcome all", "Bye all", "Thanks Chris" }, Texts(Assert.IsType<MessagesRidG>(roomPanel.Controls[0].Controls[0])));
            Click(rooms[0].Controls.OfType<Label>().First());
            Assert.Equal(new[] { "Hi Bram", "Hi Anna" }, Texts(Assert.IsType<MessagesRidP>(roomPanel.Controls[0].Controls[0])));
            Click(rooms[1].Controls.OfType<PictureBox>().First());
            Assert.IsType<MessagesRidG>(roomPanel.Controls[0].Controls[0]);
        }
    }
}
