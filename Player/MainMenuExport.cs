namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The KRPano exporter, which exports the loaded tour when K is pressed. Nothing in the
        /// code looks it up; it reads the tour's paths from lanroLia_SceneManager and its tools from
        /// ./tools/krpano_export/ below the working folder (the player root, where the engine starts a
        /// built player and where its encoder call looks).
        /// </summary>
        static partial void MainMenuExport(MainMenuContext ctx)
        {
            ctx.b.Add<lanroLia_KRPanoExporterXML>(ctx.b.Make("KRPanoExporter", ctx.app));
        }
    }
}
