/*
 * Lays out level blocks end to end along the z axis, reusing pooled Building instances. Awake
 * fills one pool per prefab index, so it must run before GetBuilding or Generate; Generate draws
 * blocks through GetBuilding and recycles old ones through RemoveBlock.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour {

    public Building[] blockPrefs;

    float blockLength;

    List<Building> blocks;

    bool firstTime = true;

    /// <summary>
    /// Inactive spares keyed by prefab index, matching each Building's type.
    /// </summary>
    Dictionary<int, List<Building>> blockPool;

    private void Awake() {
        blocks = new List<Building>();
        blockPool = new Dictionary<int, List<Building>>();

        for (int i = 0; i < blockPrefs.Length; i++) {
            blockPool.Add(i, new List<Building>());

            for (int j = 0; j < 3; j++) {
                Building b = Instantiate(blockPrefs[i]);
                b.type = i;
                b.gameObject.SetActive(false);
                blockPool[i].Add(b);
            }
        }
    }

    // Use this for initialization
    void Start () {
		
	}

    /// <summary>
    /// Pops the last spare of this type and reactivates it; an empty pool makes a fresh instance
    /// instead.
    /// </summary>
    public Building GetBuilding(int type) {
        if(!blockPool.ContainsKey(type) || type >= blockPrefs.Length) {
            Debug.Log("Getting block type " + type);
            return null;
        }
        int length = blockPool[type].Count;

        if(length > 0) {
            Building b = blockPool[type][length - 1];
            blockPool[type].RemoveAt(length - 1);
            b.gameObject.SetActive(true);
            return b;
        } else {
            Building b = Instantiate(blockPrefs[type]);
            b.type = type;
            return b;
        }
    }

    public void RemoveBlock(Building block) {
        block.gameObject.SetActive(false);
        blockPool[block.type].Add(block);
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Places three random blocks starting at z = from and returns where the last one ends, e.g.
    /// lengths 10, 20 and 15 from 0 give 45; the first call picks only from prefabs 0 to 3.
    /// </summary>
    public float Generate(float from) {
        int generateCount = 3;
        int total = 4;
        for(int i = 0; i < generateCount; i++) {
            if(firstTime) {
                total = 4;
            } else {
                total = blockPrefs.Length;
            }
            int rand = Random.Range(0, total);
            Building block = GetBuilding(rand);
            block.transform.position = new Vector3(0, 0, from);
            from += block.length;
            blocks.Add(block);
        }

        // Once more than six blocks are placed, the three oldest go back to the pool.
        if(blocks.Count > 2 * generateCount) {
            for(int i = 0; i < generateCount; i++) {
                RemoveBlock(blocks[i]);
            }
            blocks.RemoveRange(0, generateCount);
        }

        firstTime = false;

        return from;
    }
}
