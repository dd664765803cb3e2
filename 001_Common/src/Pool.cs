/*
 * Serializable settings for one pooled prefab: preload count and particle flags.
 */
using UnityEngine;
using System;

[Serializable]
public class Pool
{
  public GameObject Prefab;
  public int PreloadAmount;
  public bool IsParticleSystem;
  public bool IsRecyclingParticles;

  public bool IsFolded;
}
