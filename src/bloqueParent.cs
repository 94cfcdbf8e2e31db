using UnityEngine;

/// <summary>
/// Parent of the loose blocks on the terrain; also sizes the platform under the player.
/// </summary>
public class bloqueParent : MonoBehaviour
{
    public jugadorPies jugador;
    public Bloque bloquePrefab;
    public int cantidadPiezas;
    public float espaciadoPiezas;

    public GameObject plataforma;
    public GameObject bloquesInicio;

    public bool enJuego = false;

    public void distribuirPiezas()
    {
        for (int i = 0; i < cantidadPiezas; i++)
        {
            Bloque pieza = Instantiate<Bloque>(bloquePrefab, transform);
            pieza.transform.localPosition = new Vector3(espaciadoPiezas * (i + 1), 0, 0);
        }
    }

    public void quitarBloquesTerreno()
    {
        // A block the player took hangs from a foot now, so only the ones still here are destroyed.
        for (int i = transform.childCount - 1; i >= 0; i--)
            Destroy(transform.GetChild(i).gameObject);
    }

    public void actualizarTamanoPlataforma()
    {
        plataforma.transform.localScale = new Vector3(1,
            jugador.nivelAparente * jugador.alturaPorNivel + jugador.espaciadoPlataforma, 1);
    }

    public void desJugar(bool desjugar)
    {
        enJuego = !desjugar;
    }
}
