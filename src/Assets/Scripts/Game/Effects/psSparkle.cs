/*
 * Shows a sparkle when a block is discovered. Start subscribes to block changes and maps block
 * types to color gradients. On each change, a mapped type turns the emitter and renderer on with
 * its colors and plays a discovery sound, and any other type turns them off. ApplyToRunic limits
 * the map to Runic.
 */
using UnityEngine;
using System.Collections.Generic;

public class psSparkle : MonoBehaviour {
    

    private ParticleAnimator pAnimator;
    private ParticleEmitter pEmitter;
    private ParticleRenderer pRenderer;

    private Dictionary<BlockIndex, Color[]> colorIndex;
    private AudioClip discoverGem;

    [SerializeField]
    private bool ApplyToRunic;

    [SerializeField]
    private Color[] RunicColor = new Color[5];

    [SerializeField]
    private Color[] RubyColor = new Color[5];

    [SerializeField]
    private Color[] EmeralddColor = new Color[5];

    [SerializeField]
    private Color[] DiamondColor = new Color[5];

    [SerializeField]
    private Color[] GoldColor = new Color[5];

	// Use this for initialization
	void Start () {
        ResourceManager.BlockLevelManager.BlockChange += RefreshParticleSystem;
        pAnimator = this.GetComponent<ParticleAnimator>();
        pEmitter = this.GetComponent<ParticleEmitter>();
        pRenderer = this.GetComponent<ParticleRenderer>();
        colorIndex = new Dictionary<BlockIndex, Color[]>();
        colorIndex.Add(BlockIndex.Runic, RunicColor);
        // With ApplyToRunic set, only Runic is keyed and discoverGem is never loaded, but
        // PlayBlockSoundEffect then always takes the runic branch.
        if(!ApplyToRunic){
            discoverGem = Resources.Load("Audio/Blocks/discover_gem") as AudioClip;
            colorIndex.Add(BlockIndex.Emerald, EmeralddColor);
            colorIndex.Add(BlockIndex.Ruby, RubyColor);
            colorIndex.Add(BlockIndex.Diamond, DiamondColor);
            colorIndex.Add(BlockIndex.Gold, GoldColor);
        }
	}

    void RefreshParticleSystem()
    {
        // Block types with no entry in the map, such as Stone-like types outside the five listed,
        // hide the effect instead of sparkling.
        if(colorIndex.ContainsKey(GameData.currentBiome.currentBlock.BlockType))
        {
            PlayBlockSoundEffect();
            pRenderer.enabled = true;
            pEmitter.emit = true;
            pAnimator.colorAnimation = colorIndex[GameData.currentBiome.currentBlock.BlockType];
        }
        else
        {
            pEmitter.emit = false;
            pRenderer.enabled = false;
        }
    }

    void PlayBlockSoundEffect()
    {
        // With ApplyToRunic false a Runic block is still keyed, so it sparkles but plays the gem
        // clip rather than the runic one.
        if (GameData.currentBiome.currentBlock.BlockType == BlockIndex.Runic && ApplyToRunic)
        {
            ResourceManager.AudioManager.audioPlay((Resources.Load("Audio/Blocks/discover_runic") as AudioClip), 1);
        }
        else
        {
            ResourceManager.AudioManager.audioPlay(discoverGem, 1);
        }
    }
	
}
