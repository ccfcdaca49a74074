/*
 * ScriptableObject asset holding the list of environment presets.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentProfile : ScriptableObject
{
    [SerializeField]
    public List<EnvironmentConfig> Environments = new List<EnvironmentConfig>();
}
