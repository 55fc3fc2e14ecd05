using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The buy view of the location licences: PanoramaLicenseGate.RequestPanoramaInformation hands the
/// pricing that cpymngr downloaded to it, and it replaces the loading view.
/// </summary>
public class cpybuyui : IResponseHandler
{
    public GameObject loading;
    public GameObject buying;
    public Text pricing;

    public override void HandleResponse(ServerResponse response)
    {
        loading.SetActive(false);
        buying.SetActive(true);
        pricing.text = response.ResponseMessage;
    }
}
