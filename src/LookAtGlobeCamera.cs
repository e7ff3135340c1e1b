using UnityEngine;

public class LookAtGlobeCamera : MonoBehaviour {
    
    public Transform[] objectArray;
    public Transform cam;
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        for(int i=0;i<objectArray.Length;i++)
        {
			objectArray[i].rotation = cam.transform.rotation;
        }
	}
}
