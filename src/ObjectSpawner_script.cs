/*
 * Spawns the selected prefab at the anchor each time the player's peak height passes the next
 * multiple of maxDistanceToSpawn, then picks the next prefab. The array is read as easy prefabs
 * first, then medium ones, then the rest, and the pool widens once the peak passes mediumRange and
 * again past hardRange.
 */
using UnityEngine;

public class ObjectSpawner_script : MonoBehaviour {

	public GameObject Player;
	public GameObject SpawnerAnchor;
	public float maxDistanceToSpawn;
	public float CurrentDistanceToSpawn;

	public float distanceTravelled;

	public GameObject[] ArrayOfObjects;

	public int m_Index;

	public int easyLevels;
	public int medLevels;

	public float mediumRange;
	public float hardRange;


	void Start() 
	{
		distanceTravelled = Player.transform.position.y;

		// Random.Range with ints excludes the upper bound, so this picks from index 0 to
		// easyLevels - 1.
		m_Index = Random.Range(0, easyLevels);
	}


	// Update is called once per frame
	void Update () 
	{
		if(Player.transform.position.y > distanceTravelled)
		{
			distanceTravelled = Player.transform.position.y;
		}

		// At most one spawn happens per frame: if the peak jumps several steps, the threshold
		// catches up over the following frames.
		if (distanceTravelled > CurrentDistanceToSpawn)
		{
			CurrentDistanceToSpawn += maxDistanceToSpawn;

			Instantiate(ArrayOfObjects[m_Index], SpawnerAnchor.transform.position, Quaternion.identity);

			CheckRange();

		}
	}





	void CheckRange()
	{
		if(distanceTravelled <= mediumRange)
        {
			m_Index = Random.Range(0, easyLevels);
		}
		else if(distanceTravelled <= hardRange && distanceTravelled > mediumRange)
        {
			m_Index = Random.Range(0, (easyLevels + medLevels));
		}
		else if(distanceTravelled > hardRange)
        {
			m_Index = Random.Range(0, ArrayOfObjects.Length);
		}

	}

}
