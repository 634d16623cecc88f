using UnityEngine;

/// <summary>
/// Holds no members or behaviour; MasterManager and ScoreManager only declare a field of it.
/// </summary>
public class DatabaseManager : MonoBehaviour {
}
