using UnityEngine;

/// <summary>
/// Callback run when an enemy is destroyed.
/// </summary>
public delegate void DestroyEnemyDelegate();
