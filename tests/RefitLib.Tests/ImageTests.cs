/*
 * Checks that every image the game's screens ask CommodityItem for exists under the RefitCenter
 * project folder. ProgramFolder finds that folder from the test output, and the one test builds
 * each relative path with GetImageRelPath and checks that it exists, along with three fixed
 * pictures in the Images folder.
 */
using System.IO;
using RefitLib;
using Xunit;

namespace RefitLib.Tests
{
    public class ImageTests
    {
        private static string ProgramFolder()
        {
            // Starts at the folder the test assembly runs from and climbs one parent at a time
            // until it holds a folder named RefitCenter, so the test does not depend on how deep
            // the build output sits.
            DirectoryInfo dir = new DirectoryInfo(System.AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "RefitCenter")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "RefitCenter");
        }

        [Fact]
        public void EveryImageTheScreensAskForIsShipped()
        {
            string root = ProgramFolder();
            string[] categories = {
                CommodityItem.COMMOD_TROOP_CAT, CommodityItem.COMMOD_WEAPON_CAT, CommodityItem.COMMOD_TRANS_CAT,
                CommodityItem.COMMOD_TANK_CAT, CommodityItem.COMMOD_ARTY_CAT, CommodityItem.COMMOD_FOOD_CAT,
                CommodityItem.COMMOD_FUEL_CAT, CommodityItem.COMMOD_AMMO_CAT, CommodityItem.COMMOD_SPIR_CAT };
            foreach (string category in categories)
            {
                // Every name that ChoicesFromCat offers in each of the nine categories is checked
                // twice, once with the last argument false and once true, so both variants must
                // exist.
                foreach (string name in CommodityItem.ChoicesFromCat(category))
                {
                    foreach (bool rd in new[] { false, true })
                    {
                        string path = CommodityItem.GetImageRelPath(name, 40, out _, false, rd);
                        // The path doubles as the failure message, so a failing run names the
                        // missing file.
                        Assert.True(File.Exists(Path.Combine(root, path)), path);
                    }
                }
            }
            foreach (string name in new[] { CommodityItem.COMMOD_FILLED, CommodityItem.COMMOD_UNFILLED })
            {
                string path = CommodityItem.GetImageRelPath(name, 40, out _, false, false);
                Assert.True(File.Exists(Path.Combine(root, path)), path);
            }
            foreach (string picture in new[] { "inf1_300.png", "tank1_300.png", "arty1_300.png" })
            {
                Assert.True(File.Exists(Path.Combine(root, "Images", picture)), picture);
            }
        }
    }
}
