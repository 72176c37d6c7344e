/*
 * Recolors a set of child quads to match the block a biome supplies. Start sorts the direct
 * children once, by tag, into top, second-from-top and remaining renderer lists. changeMat then
 * takes the biome's next block and writes a material into each list. Grass, side snow and podzol
 * give the upper rows biome-specific materials over a dirt base, while any other block paints
 * every quad with its own material. Start must run before changeMat, or the lists are still null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveQuadManager : MonoBehaviour
{
    private List<Renderer> TopLayers;
    private List<Renderer> SecondFromTopLayers;
    private List<Renderer> RemainingQuads;

	// Use this for initialization
	void Start ()
    {
        TopLayers = new List<Renderer>();
        SecondFromTopLayers = new List<Renderer>();
        RemainingQuads = new List<Renderer>();
        // Only direct children are scanned, and only once, so quads added later are never
        // recolored; any tag other than the two layer tags lands in RemainingQuads.
        foreach (Transform quad in this.transform)
        {
            if (quad.gameObject.tag == "TopLayer")
                TopLayers.Add(quad.gameObject.GetComponent<Renderer>());
            else if (quad.gameObject.tag == "SecondFromTopLayer")
                SecondFromTopLayers.Add(quad.gameObject.GetComponent<Renderer>());
            else
                RemainingQuads.Add(quad.gameObject.GetComponent<Renderer>());
        }
    }

    public void changeMat(Biome curBiome)
    {
        Block curBlock = curBiome.getNextLevel();
        if(curBlock.BlockType == BlockIndex.Grass) //special grass
        {
            // Example: for a grass block the top row gets the biome's special grass, the second
            // row the grass block's own material and the rest the special dirt; sharedMaterial
            // assigns the material asset itself rather than a per-renderer copy.
            for (int i = 0; i < TopLayers.Count; i++)
                TopLayers[i].sharedMaterial = curBiome.getSpecialGrassLevel();

            for (int i = 0; i < SecondFromTopLayers.Count; i++)
                SecondFromTopLayers[i].sharedMaterial = curBlock.BlockMaterial;            

            for (int i = 0; i < RemainingQuads.Count; i++)
                RemainingQuads[i].sharedMaterial = curBiome.getSpecialDirtLevel();
        }
        else if (curBlock.BlockType == BlockIndex.SnowSide) //special snow
        {
            for (int i = 0; i < TopLayers.Count; i++)
                TopLayers[i].sharedMaterial = curBiome.getSpecialSnowLevel();            

            for (int i = 0; i < SecondFromTopLayers.Count; i++)                            
                SecondFromTopLayers[i].sharedMaterial = curBlock.BlockMaterial;            

            for (int i = 0; i < RemainingQuads.Count; i++)                        
                RemainingQuads[i].sharedMaterial = curBiome.getSpecialDirtLevel();
        }
        else if (curBlock.BlockType == BlockIndex.Podzol) //special podzol
        {
            for (int i = 0; i < TopLayers.Count; i++)           
                TopLayers[i].sharedMaterial = curBiome.getSpecialPodzolLevel();

            // Podzol is the only special case whose second row takes a biome material instead of
            // the block's own.
            for (int i = 0; i < SecondFromTopLayers.Count; i++)           
                SecondFromTopLayers[i].sharedMaterial = curBiome.getSpecialPodzolSideLevel();
            
            for (int i = 0; i < RemainingQuads.Count; i++)           
                RemainingQuads[i].sharedMaterial = curBiome.getSpecialDirtLevel();
        }
        else
        {
            for (int i = 0; i < TopLayers.Count; i++)
                TopLayers[i].sharedMaterial = curBlock.BlockMaterial;

            for (int i = 0; i < SecondFromTopLayers.Count; i++)
                SecondFromTopLayers[i].sharedMaterial = curBlock.BlockMaterial;

            for (int i = 0; i < RemainingQuads.Count; i++)
                RemainingQuads[i].sharedMaterial = curBlock.BlockMaterial;
        }
    }
}
