/*
 * Sends the tour manager found in Start to chapter goToChapter, through
 * fadeOutAndTeleportToDrawPath for teleport or moveAlongPath for move.
 */
using UnityEngine;

public class lanroLia_btnChange3DChapter : lanroLia_Execute {

	public enum transitionType{
		teleport, move
	}
	public int goToChapter = 0;
	public transitionType transition = transitionType.teleport;
	private lanroLia_TourManager tourManager;
	
	void Start () {
		tourManager = FindObjectOfType<lanroLia_TourManager>();
	}
	
	void Update () {
	
	}

	public override void Command(){
		if(transition == transitionType.teleport){
			tourManager.fadeOutAndTeleportToDrawPath (goToChapter);
		}else {
			tourManager.moveAlongPath (goToChapter);
		}
		
	}

}
