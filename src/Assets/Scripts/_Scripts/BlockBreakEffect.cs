/*
 * Drives a pooled block-break burst whose direct children are physics fragments. OnEnable caches
 * the fragments and particle renderers, and changeMat gives the fragments the broken block's mesh
 * and material. startAnimation resets the fragments, can play enchant particles, and scatters them
 * with an explosion force. Each physics step pulls them with a gravity vector that can follow the
 * gyroscope. A coroutine then waits a fire- and biome-dependent time, deactivates the object and
 * returns it to ResourceManager.BlockExplosionPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockBreakEffect : MonoBehaviour
{
    private List<Rigidbody> kidletteBodies = new List<Rigidbody>();
    private List<MeshFilter> kidletteMeshFilters = new List<MeshFilter>();
    private List<ParticleSystemRenderer> enchantEffectFireball = new List<ParticleSystemRenderer>();
    private List<ParticleSystemRenderer> enchantEffectSparks = new List<ParticleSystemRenderer>();
    private ParticleSystem[] enchantEffects;
    public bool isEnchanted;
    [SerializeField]
    private Texture[] EnchantLevelFireballTextures;
    [SerializeField]
    private Texture[] EnchantLevelSparkTextures;
    private float secondsToWaitBeforeEnd;
    private const float radius = 0.0f, power = 10.0f;

    void Start()
    {
    }

    void FixedUpdate()
    {
        // The default is straight down scaled by GameData.CurrentGravity; the gyro branch replaces
        // it and flips the sign of the z component.
        Vector3 gravityVec = new Vector3(0, GameData.CurrentGravity * (-1), 0);
        if (SystemInfo.supportsGyroscope)
        {
            gravityVec.x = Input.gyro.gravity.x * GameData.CurrentGravity;
            gravityVec.y = Input.gyro.gravity.y * GameData.CurrentGravity;
            gravityVec.z = Input.gyro.gravity.z * GameData.CurrentGravity * (-1);

            // Example with CurrentGravity 10 and gyro gravity (0, 0.1, -0.5): z becomes 5,
            // positive while gyro y is under 0.2, so z is dropped and y is forced to -10; a gyro y
            // above 0.2 instead sets y to +10.
            if (gravityVec.z > 0 && Input.gyro.gravity.y < 0.2f)
            { //if gyro is not straigt up, ignore z axis
                gravityVec.z = 0;
                gravityVec.y = GameData.CurrentGravity * (-1);
            }
            else if (Input.gyro.gravity.y > 0.2f)
            { //ignore gravity if device is not facing downwards
                gravityVec.y = GameData.CurrentGravity;
            }

            // A gyro reading of exactly zero passes neither check above and would leave no force,
            // so it falls back to straight down.
            if (gravityVec == Vector3.zero)
                gravityVec = Vector3.down * GameData.CurrentGravity;
        }

        foreach (Rigidbody body in kidletteBodies)
        {
            body.AddForce(gravityVec);
        }
    }

    void OnEnable()
    {
        // The empty-list guards make caching happen only on the first enable, so re-enabling a
        // pooled object does not add duplicate entries.
        if (kidletteBodies.Count == 0)
        {
            //cache the bodies
            for (int i = 0; i < this.transform.childCount; i++)
            {
                kidletteBodies.Add(this.transform.GetChild(i).GetComponent<Rigidbody>());
                kidletteMeshFilters.Add(this.transform.GetChild(i).GetComponent<MeshFilter>());
            }
        }

        if (enchantEffectSparks.Count == 0)
        {
            ParticleSystemRenderer[] pSystems = this.GetComponentsInChildren<ParticleSystemRenderer>();
            enchantEffects = this.GetComponentsInChildren<ParticleSystem>();
            for(int i = 0; i < pSystems.Length; i++)
            {
                // Renderers are split by name alone: those named fireball_spark take the spark
                // textures, and every other one takes the fireball textures.
                if (pSystems[i].name == "fireball_spark")
                {
                    enchantEffectSparks.Add(pSystems[i]);
                }
                else
                {
                    enchantEffectFireball.Add(pSystems[i]);
                }
            }
        }
    }

    public void startAnimation()
    {
        foreach (Rigidbody body in kidletteBodies)
        {
            // Pooled fragments keep their last motion, so velocities are cleared before the new
            // burst.
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }

        if (isEnchanted)
        {
            for (int i = 0; i < enchantEffectFireball.Count; i++)
            {
                // The texture arrays are indexed by enchant level minus one, so level 1 uses
                // element 0 and each array needs as many entries as the highest level.
                enchantEffectFireball[i].material.SetTexture("_MainTex", EnchantLevelFireballTextures[PlayerController.EnchantSpell.Level - 1]);
            }

            for (int i = 0; i < enchantEffectSparks.Count; i++)
            {
                enchantEffectSparks[i].material.SetTexture("_MainTex", EnchantLevelSparkTextures[PlayerController.EnchantSpell.Level - 1]);
            }

            for(int i = 0; i < enchantEffects.Length; i++)
            {
                enchantEffects[i].Play();
            }
        }

        foreach (Transform t in this.transform)
        {//disperse the pieces
            // Each fragment is placed at a random world position with x from -1 to 2, y from -2 to
            // 2 and z at -1.5, then pushed with force 500 and radius 5.
            float rndX = Random.Range(-1.0f, 2.0f);
            float rndY = Random.Range(-2.0f, 2.0f);
            t.gameObject.transform.position = new Vector3(rndX, rndY, -1.5f);
            
            t.gameObject.GetComponent<Rigidbody>().AddExplosionForce(500.0f, new Vector3(0, 0, 0.1f), 5.0f);
        }
        StartCoroutine(endblockExplosionEffect());
    }

    IEnumerator endblockExplosionEffect()
    {
        //after n seconds have passed, disable and return the block
        secondsToWaitBeforeEnd = 0;
        // Being on fire always ends the effect after 1 second; otherwise it is 2.5 seconds, or 4
        // in the Ocean and Moon biomes.
        if (GameData.isOnFire){
            secondsToWaitBeforeEnd = 1f;
        }
        else
        {
            secondsToWaitBeforeEnd = 2.5f;
        }
        if(GameData.currentBiome.biomeLocation == Struts.Biomes.Ocean || GameData.currentBiome.biomeLocation == Struts.Biomes.Moon)
        {
            if (!GameData.isOnFire)
            {
                secondsToWaitBeforeEnd = 4;
            }
        }
        yield return new WaitForSeconds(secondsToWaitBeforeEnd);
        
        // The object is deactivated before going back into the pool, which also stops its
        // coroutines.
        this.gameObject.SetActive(false);
        ResourceManager.BlockExplosionPool.Add(this.gameObject);
    }

    public void changeMat(Biome b)
    {
        Block.BlockResourceDefinition temp;
        BlockIndex blockType = b.currentBlock.BlockType;
        if((blockType == BlockIndex.Grass) || (blockType == BlockIndex.GrassTop) || (blockType == BlockIndex.SnowSide))
        {
            blockType = BlockIndex.Dirt;
        }
        if(blockType == BlockIndex.Cheese){
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.CheeseFinding);
            ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Inventory/cheese"));
        }
        for (int i = 0; i < kidletteMeshFilters.Count; i++)
        {
            temp = (Block.BlockMeshAndMaterial(blockType));
            kidletteMeshFilters[i].mesh = temp.mesh;
            kidletteMeshFilters[i].gameObject.GetComponent<Renderer>().material = temp.material;
        }
    }
}
