/*
 * Starts the game in a harness, lets the splash screen give way to the main menu, then taps three
 * menu spots and checks that each opens its screen, going back to the menu between taps.
 */
using Xunit;

namespace Tanks_Classic.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void SplashGivesWayToTheMainMenuWhoseButtonsOpenTheirScreens()
        {
            using (GameHarness h = new GameHarness())
            {
                Assert.IsType<SplashScreen>(h.Top);
                h.Frames(100, 16);
                MainMenuScreen menu = h.WaitFor<MainMenuScreen>();
                Assert.Single(h.Screens);
                // Reads the menu's private buttonList by reflection and expects four buttons.
                Assert.Equal(4, GameHarness.Field<System.Collections.Generic.List<Button>>(menu, "buttonList").Count);

                h.Tap(240, 370);
                h.WaitFor<ModeSelectionScreen>();
                // Back returns to the main menu, so the next tap lands on its buttons.
                h.Back();
                h.WaitFor<MainMenuScreen>();

                h.Tap(140, 590);
                h.WaitFor<OptionsScreen>();
                h.Back();
                h.WaitFor<MainMenuScreen>();

                h.Tap(360, 590);
                h.WaitFor<InfoScreen>();
            }
        }
    }
}
