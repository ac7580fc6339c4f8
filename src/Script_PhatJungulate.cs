/*
 * Shakes the object's local x and y toward random offsets within ±shakePower, which decays 20% per
 * frame; Escape quits.
 */
using UnityEngine;

public class Script_PhatJungulate : MonoBehaviour
{
    public float shakePower;
	
	void Start ()
    {
		
	}
	
	void Update ()
    {
        // The z target is the current z, so z is unchanged.
        gameObject.transform.localPosition += (new Vector3(Random.Range(-shakePower, shakePower), Random.Range(-shakePower, shakePower), 
            gameObject.transform.localPosition.z) - gameObject.transform.localPosition) * 0.3f;
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        shakePower -= shakePower * 0.2f;
	}
}
