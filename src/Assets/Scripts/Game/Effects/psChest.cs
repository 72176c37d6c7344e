/*
 * Drives the chest's child particle systems. Start caches every child ParticleSystem and renderer,
 * inactive ones included. Later calls reuse those arrays to give each renderer a block's mesh and
 * material, set emission by chest size, and play or stop all systems together.
 */
using UnityEngine;

public class psChest : MonoBehaviour {
	
	ParticleSystem[] pSystems;
	ParticleSystemRenderer[] psRenders;
	// Use this for initialization
	void Start () {
		pSystems = this.GetComponentsInChildren<ParticleSystem>(true);
		psRenders = this.GetComponentsInChildren<ParticleSystemRenderer>(true);
	}
	public void setBlocks(BlockIndex[] blockIndexs)
	{
		Block.BlockResourceDefinition meshAndMaterial;
		for (int i = 0; i < psRenders.Length; i++)
		{
			// blockIndexs is read by renderer position, so it needs at least as many entries as
			// psRenders.
			meshAndMaterial = Block.BlockMeshAndMaterial(blockIndexs[i]);
			psRenders[i].mesh = meshAndMaterial.mesh;
			psRenders[i].GetComponent<Renderer>().material = meshAndMaterial.material;
		}
	}
	public void adjustEmissionRate(Struts.ChestSize size)
	{
		if (size == Struts.ChestSize.big)
		{
			emissionRate(15);
		}
		else
		{
			emissionRate(5);
		}
	}
	void emissionRate(int rate)
	{
		foreach(ParticleSystem ps in pSystems)
		{
			ps.emissionRate = rate;
		}
	}
	public void play()
	{
		foreach(ParticleSystem ps in pSystems)
		{
			ps.Play();
		}
	}
	public void stop()
	{
		foreach(ParticleSystem ps in pSystems)
		{
			ps.Stop();
		}
	}
}
