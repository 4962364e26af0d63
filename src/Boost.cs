using UnityEngine;

public class Boost : MonoBehaviour {
	
	// Lists itself with the path's boosts when placed
	void Awake () {
		PathManager.boosts.Add(this);
	}
}
