/*
 * Each test gets a fresh Escena, because xUnit creates a new instance of the class per test and
 * the field builds the scene. The test then drives the player through its public members, Escena's
 * helpers and single EngineStandIn frames, and checks counts, flags, materials and sizes. Timing
 * uses Escena's 0.02 s frames unless a test calls Frame with another step. The last test runs
 * Programa on a string and checks its output lines.
 */
using System.IO;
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
        // With seven pieces, the right foot gets the 1st, 3rd, 5th and 7th and the left the other
        // three, and the level follows the taller foot at 4.
        for (int i = 0; i < 7; i++)
            escena.TomarBloque();

        Assert.Equal(4, jugador.bloquesPieDerecho.Count);
        Assert.Equal(3, jugador.bloquesPieIzquierdo.Count);
        Assert.Equal(4, jugador.Nivel);
        // Each block sits 0.5 lower than the one before it on its foot: index 3 at −1.5, index 2
        // at −1.0.
        Assert.Equal(-1.5f, jugador.bloquesPieDerecho[3].transform.localPosition.y);
        Assert.Equal(-1.0f, jugador.bloquesPieIzquierdo[2].transform.localPosition.y);
        Assert.False(jugador.bloquesPieDerecho[3].GetComponent<Collider>().enabled);
        // The height is 4 × 0.5 + 0.1 = 2.1, and 12 − 7 = 5 pieces remain on the terrain.
        Assert.Equal(2.1f, jugador.bloquePapi.plataforma.transform.localScale.y, 3);
        Assert.Equal(5, jugador.bloquePapi.transform.childCount);
    }

    [Fact]
    public void Dano_quita_en_orden_inverso_y_da_invencibilidad()
    {
        // This is a hit with no blocks; after five frames the body is expected to be fully visible
        // again.
        jugador.quitarBloque(1, true);
        escena.Esperar(0.1f);
        Assert.True(jugador.cuerpazo.GetComponentsInChildren<SkinnedMeshRenderer>().All(r => r.enabled));
        for (int i = 0; i < 4; i++)
            escena.TomarBloque();
        Bloque primeroDerecho = jugador.bloquesPieDerecho[0], segundoDerecho = jugador.bloquesPieDerecho[1];

        // With 2 blocks per foot, the hit removes the left one, which was added last, leaving 2, 1
        // and level 2.
        jugador.quitarBloque(1, true);
        Assert.Equal(new[] { 2, 1, 2 }, new[] { jugador.bloquesPieDerecho.Count, jugador.bloquesPieIzquierdo.Count, jugador.Nivel });
        Assert.True(jugador.animatorCarlos.GetBool("Dañado"));
        // A single frame clears the Dañado flag.
        escena.Esperar(0.02f);
        Assert.False(jugador.animatorCarlos.GetBool("Dañado"));

        // A hit of 10 during invincibility removes nothing, and index 1 of the renderers, the
        // head, is expected to be hidden while blinking.
        jugador.quitarBloque(10, true);
        escena.Esperar(0.04f);
        Assert.Same(segundoDerecho, jugador.bloquesPieDerecho[1]);
        Assert.False(jugador.cuerpazo.GetComponentsInChildren<SkinnedMeshRenderer>()[1].enabled);

        // Waiting 2.1 s outlasts the 2 s invincibility, so this hit lands and removes the right
        // foot's second block while keeping the first; the height becomes 1 × 0.5 + 0.1 = 0.6.
        escena.Esperar(2.1f);
        jugador.quitarBloque(1, false);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { jugador.bloquesPieDerecho.Count, jugador.bloquesPieIzquierdo.Count, jugador.Nivel });
        Assert.Same(primeroDerecho, jugador.bloquesPieDerecho[0]);
        Assert.Equal(0.6f, jugador.bloquePapi.plataforma.transform.localScale.y, 3);
    }

    [Fact]
    public void Tie_quita_sombreros_antes_que_bloques_salvo_con_estrella()
    {
        // Twelve blocks and four hats. A collider tagged Suelo, and a hit on the player while the
        // star is on, both leave the hats as they were.
        for (int i = 0; i < 12; i++)
            escena.TomarBloque();
        jugador.anadirSombreros(4);
        GameObject suelo = new GameObject { tag = "Suelo" };
        escena.Tie(suelo.AddComponent<Collider>());
        jugador.Estrellado = true;
        escena.Tie(jugador.GetComponent<Collider>());
        Assert.Equal(4, jugador.getSombreros());

        // After the 3 s star ends, a hit on the player leaves 1 hat, the next hit on the platform
        // leaves all 12 blocks, and the one after that leaves 2.
        escena.Esperar(3.1f);
        escena.Tie(jugador.GetComponent<Collider>());
        Assert.Equal(1, jugador.getSombreros());
        escena.Tie(jugador.bloquePapi.plataforma.GetComponent<Collider>());
        Assert.Equal(12, jugador.bloquesPieDerecho.Count + jugador.bloquesPieIzquierdo.Count);
        escena.Tie(jugador.bloquePapi.plataforma.GetComponent<Collider>());
        Assert.Equal(2, jugador.bloquesPieDerecho.Count + jugador.bloquesPieIzquierdo.Count);
    }

    [Fact]
    public void Sombreros_se_encadenan_y_al_quitarlos_todos_se_oculta_la_base()
    {
        // Each hat goes inside the previous hat's Copa, so the third hat sits four levels below
        // the first.
        jugador.anadirSombreros(3);
        Transform primero = jugador.sombrero.transform.GetChild(0);
        Transform tercero = primero.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        Assert.Equal(jugador.sombreroPrefab.name, tercero.gameObject.name);

        // Removing one hat empties the second hat's Copa but keeps the base shown and silent;
        // removing more than remain hides the base and plays quitarSonido.
        jugador.quitarSombreros(1);
        Assert.Equal(0, primero.GetChild(0).GetChild(0).GetChild(0).childCount);
        Assert.True(jugador.sombrero.activeSelf);
        Assert.False(jugador.quitarSonido.isPlaying);

        jugador.quitarSombreros(5);
        Assert.False(jugador.sombrero.activeSelf);
        Assert.True(jugador.quitarSonido.isPlaying);
    }

    [Fact]
    public void Paraguas_frena_la_musica_y_la_caida_mientras_dura()
    {
        // Fifty frames with a y step of −1 × 0.5 × 1 × 0.02 = −0.01 add up to −0.5, with the music
        // at half pitch.
        jugador.Enparaguado = true;
        float y = jugador.transform.position.y;
        escena.Esperar(1);
        Assert.Equal(-0.5f, jugador.transform.position.y - y, 3);
        Assert.Equal(0.5f, jugador.starWarsSonido.pitch);

        // 3.1 s in all outlasts the 3 s umbrella, so pitch and vertical factor are back to 1.
        escena.Esperar(2.1f);
        Assert.False(jugador.Enparaguado);
        Assert.False(jugador.paraguasAbierto.activeSelf);
        Assert.Equal(1, jugador.starWarsSonido.pitch);
        Assert.Equal(1, jugador.inputy.adicionalY);
    }

    [Fact]
    public void Catalejo_cambia_la_prioridad_de_su_camara()
    {
        // The spyglass camera has priority 12 while looking and 0 otherwise, and switching the
        // spyglass off while looking also drops it to 0.
        jugador.Encatalejado = true;
        Assert.True(jugador.catalejo.activeSelf && jugador.UI_Input_Catalejo.activeSelf);
        jugador.catalejar();
        Assert.Equal(12, jugador.catalejoCam.Priority);
        jugador.desCatalejar();
        Assert.Equal(0, jugador.catalejoCam.Priority);
        jugador.catalejar();
        jugador.Encatalejado = false;
        Assert.Equal(0, jugador.catalejoCam.Priority);
        Assert.False(jugador.UI_Input_Catalejo.activeSelf);
    }

    [Fact]
    public void Pico_baja_el_nivel_aparente_y_luego_se_recupera()
    {
        // Without the pick power, a swing leaves the angle at its resting 10.
        jugador.picar();
        EngineStandIn.Frame(0.25f);
        Assert.Equal(10, jugador.pico.transform.localEulerAngles.z);
        for (int i = 0; i < 3; i++)
            escena.TomarBloque();
        jugador.Empicado = true;

        // With the power, the angle is 70 a quarter second into the swing, and after another 0.25
        // s frame plus one 0.02 s frame it is back at 10. Three blocks give feet of 2 and 1, level
        // 2, apparent level 1 and height 0.6.
        jugador.picar();
        EngineStandIn.Frame(0.25f);
        Assert.Equal(70, jugador.pico.transform.localEulerAngles.z, 3);
        jugador.picar();
        EngineStandIn.Frame(0.25f);
        EngineStandIn.Frame(0.02f);
        Assert.Equal(10, jugador.pico.transform.localEulerAngles.z);
        Assert.Equal(new[] { 2, 1, 2, 1 }, new[] { jugador.bloquesPieDerecho.Count, jugador.bloquesPieIzquierdo.Count, jugador.Nivel, jugador.nivelAparente });
        Assert.Equal(0.6f, jugador.bloquePapi.plataforma.transform.localScale.y, 3);

        // The apparent level is still 1 after 0.3 s and back to 2 after 0.6 s.
        escena.Esperar(0.3f);
        Assert.Equal(1, jugador.nivelAparente);
        escena.Esperar(0.3f);
        Assert.Equal(2, jugador.nivelAparente);
    }

    [Fact]
    public void Estrella_y_cangrejo_cambian_material_y_volumen_mientras_duran()
    {
        // Star and crab each swap the mesh material and drop the music volume to 0.25; after 3.1
        // s, past their 3 s, matOrig and full volume return.
        jugador.Estrellado = true;
        Assert.Same(jugador.rainbowEstrellaMaterial, jugador.meshAEstrellar.material);
        Assert.Equal(0.25f, jugador.starWarsSonido.volume);
        escena.Esperar(3.1f);
        Assert.Same(jugador.matOrig, jugador.meshAEstrellar.material);
        Assert.False(jugador.Estrellado || jugador.estrella.activeSelf);

        jugador.Encangrejado = true;
        Assert.Same(jugador.cangrejoMaterial, jugador.meshACangrejar.material);
        Assert.Equal(0.25f, jugador.starWarsSonido.volume);
        escena.Esperar(3.1f);
        Assert.Same(jugador.matOrig, jugador.meshACangrejar.material);
        Assert.Equal(1, jugador.starWarsSonido.volume);
        Assert.False(jugador.Encangrejado);
    }

    [Fact]
    public void Intermezzo_para_el_movimiento()
    {
        // With free movement off, 50 frames leave the position unchanged.
        jugador.activarIntermezzo();
        Vector3 antes = jugador.transform.position;
        escena.Esperar(1);
        Assert.Equal(antes, jugador.transform.position);
        Assert.False(jugador.sonidosInicial.activeSelf);
        Assert.True(jugador.intermezzo.activeSelf);
        jugador.desactivarIntermezzo();
        Assert.False(jugador.intermezzo.activeSelf);
    }

    [Fact]
    public void Reintentar_deshace_toda_la_partida()
    {
        // Sets nearly every piece of state a game can change, then expects resetTodoElTema to put
        // each one back.
        for (int i = 0; i < 5; i++)
            escena.TomarBloque();
        Bloque tomado = jugador.bloquesPieDerecho[0];
        jugador.anadirSombreros(2);
        jugador.Enparaguado = true;
        jugador.Encatalejado = true;
        jugador.catalejar();
        jugador.Empicado = true;
        jugador.winSound.Play();
        jugador.inputy.playerInput.enabled = false;
        jugador.inputy.playerInput.SwitchCurrentActionMap("UI");
        jugador.animatorCarlos.SetBool("Bailongo", true);
        jugador.animatorNovia.SetBool("Parada", true);
        jugador.circulanteCam.Priority = 20;
        jugador.mainCam.LookAt = jugador.transform;
        jugador.dolly.m_Position = 5;
        jugador.bloquePapi.desJugar(false);
        jugador.bloquePapi.bloquesInicio.SetActive(false);
        jugador.UI_Input_Retry.SetActive(true);
        jugador.videoYouDied.SetActive(true);
        jugador.activarIntermezzo();

        jugador.resetTodoElTema();

        Assert.False(jugador.winSound.isPlaying || jugador.winSound.enabled);
        Assert.True(jugador.inputy.playerInput.enabled);
        Assert.Equal("Player", jugador.inputy.playerInput.currentActionMap.name);
        Assert.False(jugador.Enparaguado || jugador.Encatalejado || jugador.Empicado || jugador.sombrero.activeSelf);
        Assert.Equal(0, jugador.getSombreros());
        Assert.Equal(0, jugador.catalejoCam.Priority);
        Assert.Equal(1, jugador.inputy.adicionalY);
        Assert.False(jugador.animatorCarlos.GetBool("Bailongo") || jugador.animatorNovia.GetBool("Parada"));
        Assert.Equal(0, jugador.circulanteCam.Priority);
        Assert.Same(jugador.pastel.transform, jugador.mainCam.LookAt);
        Assert.Equal(0, jugador.dolly.m_Position);
        // Levels and feet are expected empty, the taken block detached, the height back to 0.1 and
        // all 12 pieces laid out again.
        Assert.Equal(0, jugador.Nivel + jugador.nivelAparente + jugador.bloquesPieDerecho.Count + jugador.bloquesPieIzquierdo.Count);
        Assert.Null(tomado.transform.parent);
        Assert.Equal(0.1f, jugador.bloquePapi.plataforma.transform.localScale.y, 3);
        Assert.Equal(12, jugador.bloquePapi.transform.childCount);
        Assert.False(jugador.bloquePapi.enJuego || jugador.UI_Input_Retry.activeSelf || jugador.videoYouDied.activeSelf);
        Assert.True(jugador.bloquePapi.bloquesInicio.activeSelf && jugador.inputy.movimientoLibre);
        // The player ends at the second spawn point, (0, 0, −5).
        Assert.Equal(jugador.inputy.puntoAparicion2.position, jugador.transform.position);
    }

    [Fact]
    public void Ejemplo_ejecuta_cada_linea_y_muestra_el_estado()
    {
        StringWriter salida = new StringWriter();
        Programa.Ejecutar(new StringReader("bloque\nvolar\nsombreros 2\npicar\nesperar 0.6\n"), salida);
        string[] lineas = salida.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);

        Assert.Equal(7, lineas.Length);
        Assert.StartsWith("nivel 1/1 pies 1+0 sombreros 0", lineas[2]);
        Assert.Equal(lineas[0], lineas[3]);
        Assert.Contains("sombreros 2", lineas[4]);
        // After the wait the apparent level is 0, the platform is 0 × 0.5 + 0.1 = 0.1, and one of
        // the 12 pieces is gone.
        Assert.StartsWith("nivel 1/0", lineas[6]);
        Assert.Contains("plataforma 0.1 ", lineas[6]);
        Assert.Contains("terreno 11 ", lineas[6]);
    }
}
