using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static partial void MainMenuTourList(MainMenuContext ctx);

        /// <summary>
        /// The entry that the tour list instantiates from Resources ("TourEntry"): the tour's name, its two
        /// preview images (the first on top, the second below it, which the switch swaps), and a button
        /// over the whole entry (a click, or a gaze through the VR input module) that changes to its tour.
        /// </summary>
        private static GameObject TourEntryTemplate()
        {
            var entry = SceneBuilder.Template("TourEntry");
            entry.AddComponent<RectTransform>();
            var tour = entry.AddComponent<lanroLia_TourEntry>();
            tour.tourName = Child<Text>(entry, "TourName");
            tour.topImage = Child<RectTransform>(entry, "TopImage");
            tour.bottomImage = Child<RectTransform>(entry, "BottomImage");
            tour.previewImage1 = Child<Image>(tour.topImage.gameObject, "PreviewImage1");
            tour.previewImage2 = Child<Image>(tour.bottomImage.gameObject, "PreviewImage2");
            entry.AddComponent<BoxCollider>();
            entry.AddComponent<Button>().onClick.AddListener(tour.changeTour);
            return entry;
        }

        /// <summary>
        /// The local tours as a page of the main menu (the InfoPane's menus, after the conference's pages):
        /// a panel whose customizer switches the entries' pictures while it is shown, opened by a button on
        /// the start page. The list is built from the tour folders when the scene wakes.
        /// </summary>
        static partial void MainMenuTourList(MainMenuContext ctx)
        {
            var b = ctx.b;
            UnityEngine.Resources.templates["TourEntry"] = TourEntryTemplate();
            var infoPane = ctx.app.transform.Find("InfoPane").gameObject;
            var mainMenu = infoPane.GetComponent<lanroLia_PanelControlMainMenuCustomizer>();

            var page = b.Make("TourListMenu", infoPane);
            var list = b.Add<lanroLia_TourList>(page, l =>
            {
                l.xOffset = 0.4f;
                l.yOffset = 0.3f;
                l.tourListStartPoint = b.Make("Tours", page).AddComponent<RectTransform>();
            });
            b.Add<lanroLia_PanelControlCustomTourList>(page, c => c.tourList = list);
            b.AddWired<lanroLia_PanelControl>(page);
            mainMenu.menus = (mainMenu.menus ?? new GameObject[0]).Concat(new[] { page }).ToArray();

            var start = infoPane.transform.Find("StartMenu");
            var open = MenuButton<lanroLia_btnChangeMenu>(b, "ToursButton", start != null ? start.gameObject : infoPane, c => c.menuIndex = mainMenu.menus.Length - 1);
            open.GetComponent<lanroLia_PanelButton>().startRotFix = false;
        }
    }
}
