using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GeneratorTests
{
	[Fact]
	public void GenerateLaysPooledBlocksEndToEnd()
	{
		Random.InitState(3);
		LevelGenerator generator = null;
		Host.Register("Track", () =>
		{
			generator = new GameObject("Generator").AddComponent<LevelGenerator>();
			generator.blockPrefs = new Building[4];
			for (int i = 0; i < 4; i++)
			{
				generator.blockPrefs[i] = new GameObject("Block").AddComponent<Building>();
				generator.blockPrefs[i].transform.position = new Vector3(100, 0, 0);
				generator.blockPrefs[i].length = 10 + i;
			}
		});
		Application.LoadLevel("Track");
		float end = generator.Generate(5);
		Building[] first = Placed();
		Assert.Equal(3, first.Length);
		Assert.Equal(5, first[0].transform.position.z);
		Assert.Equal(end, first[2].transform.position.z + first[2].length);
		end = generator.Generate(end);
		Assert.Equal(end - Placed()[5].length, Placed()[5].transform.position.z);
		end = generator.Generate(end);
		Assert.Equal(6, Placed().Length);
		Assert.All(first, b => Assert.False(b.gameObject.activeSelf));
		// The returned blocks are handed out again before the pools make new ones.
		Assert.Contains(Enumerable.Range(0, 10), i => (end = generator.Generate(end)) > 0 && first.Any(b => b.gameObject.activeSelf));
	}

	static Building[] Placed()
	{
		return Object.FindObjectsOfType<Building>().Where(b => b.transform.position.x == 0).OrderBy(b => b.transform.position.z).ToArray();
	}
}
