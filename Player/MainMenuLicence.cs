using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The licence parts of the MainMenu scene that the core leaves out: the licence
        /// panel's serial field and submit collider, the branding with its watermark text, the
        /// registration's text box, buy buttons and abort button, the location licence panel (cpybuyui), the splash
        /// screen and the location logo; the issue reporter (F4), which reads the licence's name.
        /// </summary>
        static partial void MainMenuLicence(MainMenuContext ctx)
        {
            var b = ctx.b;
            var licence = ctx.app.transform.Find("cpymngr").gameObject;

            // LicenseUi.submit reads the serial from the object named serialInput, and turns off the
            // submit button's collider while the server answers.
            var ui = licence.GetComponentInChildren<LicenseUi>(true);
            ui.serial.gameObject.name = "serialInput";
            b.Add<BoxCollider>(ui.submitButton.gameObject);
            ui.submitButton.onClick.AddListener(ui.submit);

            // The branding over an unlicensed location: a pane and its text, faded by lanroLia_Branding.
            var registration = licence.GetComponent<lanroLia_RegistrationProcess>();
            var branding = registration.Branding;
            b.Add<MeshRenderer>(branding).sharedMaterial = Mat("Unlit/Transparent");
            var brandingText = b.Make("BrandingText", branding);
            b.Add<TextMesh>(brandingText);
            var brandingTextRenderer = b.Add<MeshRenderer>(brandingText);
            brandingTextRenderer.sharedMaterial = Mat("Unlit/Transparent");
            var fader = b.Add<lanroLia_Branding>(branding, x => x.textRenderer = brandingTextRenderer);
            var editor = ctx.app.transform.Find("Editor").GetComponent<LANROLIA_Editor>();
            if (editor != null && editor.branding == null)
                editor.branding = fader;

            // The registration: the text box of the buyer's id and the buttons of the buy menu.
            b.Add<MeshRenderer>(registration.userInputText.gameObject).sharedMaterial = Mat("Unlit/Transparent");
            registration.customTextBox = b.Add<lanroLia_CustomTextbox>(registration.userInputField, t =>
            {
                t.mesh = registration.userInputText;
                t.defaultText = "Your id";
            });
            foreach (var button in new[] { registration.buttonSingle, registration.buttonMulti, registration.buttonOK })
                b.Add<BoxCollider>(button);
            b.Add<lanroLia_btnRegisterOnePano>(registration.buttonSingle, x => x.registrationProcess = registration);
            b.Add<lanroLia_btnRegisterMultiPano>(registration.buttonMulti, x => x.registrationProcess = registration);
            b.Add<lanroLia_btnConfirmBuy>(registration.buttonOK, x => x.registrationProcess = registration);
            // The abort button (shown with the buy menu and after a refused id) closes the menu without buying.
            GazeButton(b, registration.buttonAbort, b.Add<lanroLia_btnAbortBuyProcess>(registration.buttonAbort, x => x.registrationProcess = registration));

            // The location licence panel: it asks cpymngr for the prices and shows them in cpybuyui.
            var buyPanel = b.Make("LicenseLocationPanel", licence);
            var buyUi = b.AddWired<cpybuyui>(buyPanel);
            b.Add<lanroLia_PanelControlLicenseLocationCostumizer>(buyPanel, c =>
            {
                c.buyui = buyUi;
                c.loading = buyUi.loading;
                c.buying = buyUi.buying;
            });
            registration.BuyMenuPanel = b.AddWired<lanroLia_PanelControl>(buyPanel);

            // The splash screen of the splash box and the logo of the location menu.
            var splashBox = ctx.app.transform.Find("Splashbox").gameObject;
            b.AddWired<lanroLia_SplashScreen>(b.Make("SplashScreen", splashBox));
            var logo = b.Make("Logo", ctx.menuManager.gameObject);
            b.Add<Image>(logo);
            b.AddWired<lanroLia_LocationScriptLogoLoader>(logo);

            // F4 sends the output log in debug mode, with the name of cpymngr's licence.
            b.Add<lanroLia_IssueReporter>(b.Make("IssueReporter", ctx.app), r => r.cpy = licence.GetComponent<cpymngr>());
        }
    }
}
