using UnityEngine;

public class FeedModel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

public class FriendBuildingModel:BuildingModel
{
    
    
}
