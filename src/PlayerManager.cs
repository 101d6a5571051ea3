using UnityEngine;

/// <summary>
/// Retrieves Player from scene
/// </summary>
public class PlayerManager {
    static GameObject m_player;

    /// <summary>
    /// Retrieves the player by tag.
    /// </summary>
    /// <returns>Player game object.</returns>
    public static GameObject GetPlayer()
    {
        // The cache is rechecked with Unity's null test, so a destroyed player is looked up again
        // by tag on the next call.
        if (m_player == null)
        {
            m_player = GameObject.FindWithTag("Player");
        }
        return m_player;
    }
}
