using System.Linq;
using UnityEngine;

// The engine's stand-in loop is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JuegoTests
{
    readonly Escena escena = new Escena();
    jugadorPies jugador => escena.jugador;

    [Fact]
    public void Apilar_alterna_los_pies_y_sube_el_nivel()
    {
        for (int i = 0; i < 7; i++)
            escena.TomarBloque();

        Assert.Equal(4, jugador.bloquesPieDerecho.Count);
        Assert.Equal(3, jugador.bloquesPieIzquierdo.Count);
        Assert.Equal(4, jugador.Nivel);
        Assert.Equal(-1.5f, jugador.bloquesPieDerecho[3].transform.localPosition.y);
        Assert.Equal(-1.0f, jugador.bloquesPieIzquierdo[2].transform.localPosition.y);
        Assert.Same(jugador.pieIzquierdo.transform, jugador.bloquesPieIzquierdo[2].transform.parent);
        Assert.False(jugador.bloquesPieDerecho[3].GetComponent<Collider>().enabled);
        Assert.Equal(2.1f, jugador.bloquePapi.plataforma.transform.localScale.y, 3);
        Assert.Equal(1, jugador.bloquePapi.transform.childCount);
    }
}
