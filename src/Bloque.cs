using UnityEngine;

/// <summary>
/// A loose block of the terrain; once the player takes it, it hangs from a foot and is only seen.
/// </summary>
public class Bloque : MonoBehaviour
{
    public Material materialTransparente;

    public void apagarColision()
    {
        GetComponent<Collider>().enabled = false;
    }

    public void transparentar()
    {
        GetComponent<Renderer>().material = materialTransparente;
    }
}
