/*
 * Talks to the purchase server through HTTP form posts on behalf of the
 * lanroLia_RegistrationProcess on the same object. It checks a user id, fetches the price and
 * discount for each panorama, and registers bought keys. Each request runs as a coroutine that
 * waits for the reply and then calls back into the registration process to pass on a price or key,
 * finish the registration, or call wrongUser. The somethingWentWrong flag latches the first failed
 * reply, so later replies also end in wrongUser; checkIfUserExists clears it and the batch
 * counter, so it starts each round.
 */
using UnityEngine;
using System.Collections;

public class lanroLia_DataBase : MonoBehaviour
{
    private lanroLia_RegistrationProcess registrationProcess;
    /// <summary>
    /// Bundle number sent with every key of one bundle purchase; 0 means a single purchase, and it
    /// returns to 0 after the last key.
    /// </summary>
    private int bundleID;
    /// <summary>
    /// Counts the panoramas already priced in the current batch, so each further one is priced as
    /// if those were already bought.
    /// </summary>
    private int numberOfPanosThatWouldBeRegisteredAndBought;
    /// <summary>
    /// Set by the first reply that does not start with "S" and cleared only by checkIfUserExists.
    /// </summary>
    private bool somethingWentWrong = false;
    // The environment variable PURCHASE_HOST_HTTP points the purchase requests at another server.
    static readonly string purchaseHost = System.Environment.GetEnvironmentVariable("PURCHASE_HOST_HTTP") ?? "http://panoserver.example";

    // Use this for initialization
    void Start()
    {
        registrationProcess = GetComponent<lanroLia_RegistrationProcess>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Sends one key for registration. Keys containing an underscore, such as the free keys that
    /// Md5Sum prefixes with "Free_", are not sent; if such a key is the last one, the registration
    /// is still finished here.
    /// </summary>
    public void addPanoramaKey(string user, string key, string price, bool boughtInBundle, bool lastOne)
    {
        if (key.Contains("_"))
        {
            if (lastOne)
            {
                registrationProcess.registerSuccessfullyOver();
                bundleID = 0;
            }

            return;
        }


        if (boughtInBundle)
        {
            if (bundleID == 0)
            {
                // Random.Range with ints excludes the upper bound, so the number lies from 1000 to
                // 9998; it is drawn for the first key of a bundle and reused for the rest.
                bundleID = Random.Range(1000, 9999);
            }
        }
        else
        {
            bundleID = 0;
        }



        Debug.Log("Sendet folgendes: " + user + " , " + key + " , " + price);
        WWWForm form = new WWWForm();
        form.AddField("user", user);
        form.AddField("key", key);
        form.AddField("price", price);
        form.AddField("boughtInBundle", bundleID.ToString());
        WWW w = new WWW(purchaseHost + "/LANROLIA/registerPano.php", form);
        StartCoroutine(registerPano(w, key, lastOne));
    }

    /// <summary>
    /// A reply starting with "S" is a success, and only the last key of a batch finishes the
    /// registration and clears the bundle number.
    /// </summary>
    IEnumerator registerPano(WWW w, string key, bool lastOne)
    {
        yield return w;
        Debug.Log(w.text);
        string backMessage = w.text;

        if (!somethingWentWrong)
        {
            if (backMessage.StartsWith("S"))
            {
                Debug.Log("Success");

                if (lastOne)
                {
                    registrationProcess.registerSuccessfullyOver();
                    bundleID = 0;
                }
            }
            else
            {
                somethingWentWrong = true;
                registrationProcess.wrongUser();
            }
        }
        else
        {
            registrationProcess.wrongUser();
        }
    }

    /// <summary>
    /// Starts a new round: clears the failure latch and the batch counter, then posts only the user
    /// id to the price script to learn whether the user exists.
    /// </summary>
    public void checkIfUserExists(int userID)
    {
        somethingWentWrong = false;
        numberOfPanosThatWouldBeRegisteredAndBought = 0;
        WWWForm form = new WWWForm();
        form.AddField("user", userID);
        WWW w = new WWW(purchaseHost + "/LANROLIA/checkPrices.php", form);
        StartCoroutine(checkUser(w, userID));
    }

    IEnumerator checkUser(WWW w, int userID)
    {
        yield return w;


        Debug.Log(w.text + userID);
        string backMessage = w.text;

        if (!somethingWentWrong)
        {
            if (backMessage.StartsWith("S"))
            {
                registrationProcess.checkHowManyPanosAreNotRegisteredAndCalculatePrices(userID);
            }
            else
            {
                somethingWentWrong = true;
                registrationProcess.wrongUser();
            }
        }
        else
        {
            registrationProcess.wrongUser();
        }
    }

    /// <summary>
    /// Asks the price of one panorama; the key sent is the salted, non-free hash of the file
    /// string.
    /// </summary>
    public void calculateTheCurrentPriceAndDiscount(int userID, string filestring, bool onlyCurrent, string locationID)
    {
        WWWForm form = new WWWForm();
        form.AddField("user", userID);
        form.AddField("key", registrationProcess.Md5Sum(filestring, false, locationID));
        WWW w = new WWW(purchaseHost + "/LANROLIA/checkPrices.php", form);
        StartCoroutine(checkPrices(w, filestring, onlyCurrent, locationID));
    }

    IEnumerator checkPrices(WWW w, string filestring, bool current, string locationID)
    {
        yield return w;

        Debug.Log(w.text);
        string backMessage = w.text;

        if (!somethingWentWrong)
        {
            if (backMessage.StartsWith("S"))
            {
                // The reply is underscore separated: S, base price, discount per step, panoramas
                // bought, stepOne, stepTwo and the number of free panoramas, so seven fields are
                // read; the parses use the current culture and throw on malformed text.
                string[] priceDiscount = backMessage.Split(char.Parse("_"));

                float price = float.Parse(priceDiscount[1]);
                float discount = float.Parse(priceDiscount[2]);
                int panosBought = int.Parse(priceDiscount[3]);
                int stepOne = int.Parse(priceDiscount[4]);
                int stepTwo = int.Parse(priceDiscount[5]);
                int panosNow = int.Parse(priceDiscount[6]);

                // locationID is expected as scene number and panorama number joined by an
                // underscore, such as 1_4 for panorama 4 of scene 1.
                int sceneId = int.Parse(locationID.Split('_')[0]);
                int panoid = int.Parse(locationID.Split('_')[1]);

                // In scene 1, panoramas numbered up to panosNow are free: they get the free key,
                // which includes the location id, and price 0. With panosNow 3, location 1_2 is
                // free while 1_5 and 2_1 are priced.
                if (panoid <= panosNow && sceneId == 1)
                {
                    
                    if (current)
                    {
                        
                        registrationProcess.setCurrentPanoramaKey(registrationProcess.Md5Sum(filestring, true, locationID));
                        registrationProcess.setCurrentPrice(0);
                    }
                    else
                    {
                        registrationProcess.addInPanoAndPriceTable(registrationProcess.Md5Sum(filestring, true, locationID), 0);
                    }
                }
                else
                {
                    // With current set, the key and price go to the open panorama; otherwise they
                    // go into the batch table.
                    if (current)
                    {
                        price = calculateSpecialPrice(price, panosBought, stepOne, stepTwo, discount);
                        registrationProcess.setCurrentPanoramaKey(registrationProcess.Md5Sum(filestring, false, locationID));
                        registrationProcess.setCurrentPrice(price);
                    }
                    else
                    {
                        // The batch count raises the bought figure, so each further panorama in
                        // the batch gets the next discount step; only non-zero prices add to the
                        // count.
                        int boughtWithAddition = panosBought + numberOfPanosThatWouldBeRegisteredAndBought;
                        price = calculateSpecialPrice(price, boughtWithAddition, stepOne, stepTwo, discount);
                        if (price != 0)
                        {
                            numberOfPanosThatWouldBeRegisteredAndBought++;
                        }

                        Debug.Log("ID IST IN DER DB von " + locationID + " : " + registrationProcess.Md5Sum(filestring, false, locationID) + "PREIS: " + price + "Discount" + discount);
                        registrationProcess.addInPanoAndPriceTable(registrationProcess.Md5Sum(filestring, false, locationID), price);
                    }

                }
            }
            else
            {
                Debug.Log("SOMETHING WENT WRONG");
                somethingWentWrong = true;
                registrationProcess.wrongUser();
            }
        }
        else
        {
            registrationProcess.wrongUser();
        }
    }
    /// <summary>
    /// Applies a stepped discount: each panorama bought beyond stepOne adds one discount step,
    /// capped at stepTwo steps. With price 10, stepOne 5, stepTwo 4 and discount 0.05, 7 bought
    /// gives 2 steps and 9; 12 bought gives 7 steps, capped at 4, and 8; 5 or fewer leaves 10.
    /// </summary>
    public float calculateSpecialPrice(float price, int panosBought, int stepOne, int stepTwo, float discount)
    {
        int panosWithDiscount = panosBought - stepOne;

        if (panosBought > stepOne && panosWithDiscount <= stepTwo)
        {
            price = price - (price * (panosWithDiscount * discount));
        }
        else if (panosWithDiscount > stepTwo)
        {
            price = price - (price * (stepTwo * discount));
        }

        // Discount steps totalling more than one would make the price negative, so it is clamped
        // to 0.
        if (price < 0)
        {
            price = 0;
        }

        // Formatting with two decimals and parsing back rounds the price to cents, so 8.456
        // becomes 8.46.
        string preis = price.ToString("n2");
        price = float.Parse(preis);

        return price;
    }
}
