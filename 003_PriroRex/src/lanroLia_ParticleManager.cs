/*
 * Sets the same emission rate on the ParticleSystem of every listed object.
 */
using UnityEngine;

public class lanroLia_ParticleManager : MonoBehaviour 
{
	public GameObject[] objectsWithParticleSystem;
	
	public void setEmissionRate(float rate) 
	{
		foreach (GameObject g in objectsWithParticleSystem)
		{
			g.GetComponent<ParticleSystem>().emissionRate = rate;
		}
	}
}
