using UnityEngine;

/// <para>游戏物体基类</para>
public class EntityBase : MonoBehaviour
{
    #region fields

    #endregion fields

    #region methods

    #endregion methods
}
