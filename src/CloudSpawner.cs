/*
 * Spawns a cloud prefab loaded from Resources once at start and then every spawnSpeed seconds,
 * placing each at a random point between the two marker transforms and parenting it here.
 */
using UnityEngine;

namespace Archmage
{
    public class CloudSpawner : MonoBehaviour 
    {
        public Transform topSpawnPosition;
        public Transform bottomSpawnPosition;
        private float spawnSpeed = 80f;

        private void Start()
        {
            // InvokeRepeating calls by method name, so renaming SpawnCloud breaks it silently; the
            // first call comes at 0 s, then one every 80 s.
            InvokeRepeating("SpawnCloud", 0, spawnSpeed); 
        }

        private void Update() 
        {
        }

        private void SpawnCloud()
        {
            GameObject cloud = Instantiate(Resources.Load("Map/MapSprites/Clouds/Cloud6")) as GameObject;
            // Each axis is drawn independently, so clouds fill the box spanned by the two markers.
            float x = Random.Range(topSpawnPosition.transform.position.x, bottomSpawnPosition.transform.position.x);
            float y = Random.Range(topSpawnPosition.transform.position.y, bottomSpawnPosition.transform.position.y);
            float z = Random.Range(topSpawnPosition.transform.position.z, bottomSpawnPosition.transform.position.z);

            cloud.transform.position = new Vector3(x, y, z);
            cloud.transform.SetParent(this.transform);
        }
    }
}
