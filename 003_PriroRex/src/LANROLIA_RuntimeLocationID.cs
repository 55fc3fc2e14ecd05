 /*
  * Shows a location's runtime ID in the attached Text and, when the folder button is shown, opens
  * that location's data folder in Windows Explorer. The setRuntimeID overloads set the text and
  * the button's visibility. Only the two-argument overload with showFolderButton true stores the
  * ID that openFolder uses to build the path.
  */
 using System;
 using UnityEngine;
 using UnityEngine.UI;

 public class lanroLia_RuntimeLocationID : MonoBehaviour
 {

/// <summary>
/// Set only when the folder button is shown. openFolder appends it after the tour path.
/// </summary>
string locID;
     void Start()
    {
        
    }
    
    

     void Update()
     {

     }
     
     public GameObject openFolderButton;
     public Image folderImage;
     // Function called when colors need to change
     public void changeColor(Color newColor, bool isHighlighted)
     {
         // While the button is visible, the highlight state swaps the text for the folder icon,
         // and newColor is ignored.
         if (openFolderButton.activeSelf)
         {
             if (isHighlighted)
             {
                 GetComponent<Text>().enabled = false;
                 folderImage.enabled = true;
             }
             else
             {
                 GetComponent<Text>().enabled = true;
                 folderImage.enabled = false;
             }
         }
         else
         {
             GetComponent<Text>().enabled = true;
             GetComponent<Text>().color = newColor;
         }
        
     }

     // Function called when a new runtime location ID is assigned
     public void setRuntimeID(int id)
     {
         String idText = id.ToString();

         // Pads single characters, so 7 becomes "07". Values like -5 or 12 are already two
         // characters and stay as they are.
         if (idText.Length == 1)
             idText = "0" + idText;

         GetComponent<Text>().text = idText;
         openFolderButton.SetActive(false); 
     }    

     // Function called when a new runtime location ID is assigned (based on string)
     public void setRuntimeID(string id)
     {
         GetComponent<Text>().text = id.ToString();
         openFolderButton.SetActive(false);
     }

     public void setRuntimeID(string id, bool showFolderButton)
     {
         GetComponent<Text>().text = id.ToString();
         if (showFolderButton)
         {
             locID = id;
             openFolderButton.SetActive(true);

         }
         else
         {
             openFolderButton.SetActive(false);
         }
     }

     public void openFolder()
     {
         
         // If locID was never set, the path ends in the tour folder followed by a slash.
         String path = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/" + locID;
         Debug.Log(path);
         ShowExplorer(path);

         lanroLia_Notification.Info("Opened folder in explorer"); 
     }

     public void ShowExplorer(string itemPath)
{
    itemPath = itemPath.Replace(@"/", @"\");   // explorer doesn't like front slashes
    System.Diagnostics.Process.Start("explorer.exe", "/open," + itemPath);
}
 }
