/*
 * Wires one player, a terrain of loose pieces and a tie fighter into a scene of plain GameObjects,
 * then advances it in fixed 0.02-second frames through EngineStandIn. The constructor first
 * empties the engine loop's static script list. It then builds every object and reference the
 * player and terrain need, lays out the pieces, and runs one frame so each script has started.
 * After that, Esperar, TomarBloque and Tie act on the scene as time, the player or the physics
 * would, and Estado sums up the result in one line for Programa and the tests.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Builds the scene that the editor would hold and plays it, doing the engine's part.
/// </summary>
public class Escena
{
    /// <summary>
    /// Each frame that Esperar runs advances time by this much, so Esperar(1) runs 50 frames.
    /// </summary>
    public const float segundosFotograma = 0.02f;

    public jugadorPies jugador;
    public tieFighter tie;

    public Escena()
    {
        // Clearing comes first because the script list is static: without it, scripts of an
        // earlier Escena built in the same process would keep receiving Start and Update each
        // frame.
        EngineStandIn.Clear();

        jugador = Nuevo<jugadorPies>("Carlos");
        GameObject carlos = jugador.gameObject;
        // The tag and the Collider let the 'tie Player' command pass this object's Collider to the
        // tie fighter, as the platform's 'Placa' tag and Collider do for 'tie Placa'.
        carlos.tag = "Player";
        carlos.AddComponent<Collider>();
        // SimularInput sits on the same object, so its Update moves Carlos himself; the tests read
        // adicionalY and movimientoLibre through inputy.
        jugador.inputy = carlos.AddComponent<SimularInput>();
        jugador.inputy.playerInput = carlos.AddComponent<PlayerInput>();
        // The player starts on the 'Player' map; the retry test switches to 'UI' and expects
        // 'Player' back after resetTodoElTema.
        jugador.inputy.playerInput.SwitchCurrentActionMap("Player");
        // With velocidad 1, each 0.02 s frame moves Carlos by (0, −0.02, 0.02) while free movement
        // is on, and adicionalY further scales the y part.
        jugador.inputy.direccion = new Vector3(0, -1, 1);
        jugador.inputy.velocidad = 1;
        // The spawn point is at (0, 0, −5); the retry test expects Carlos to end exactly there.
        jugador.inputy.puntoAparicion2 = Objeto("Aparicion2").transform;
        jugador.inputy.puntoAparicion2.position = new Vector3(0, 0, -5);

        jugador.pieDerecho = Objeto("PieDerecho", carlos);
        jugador.pieIzquierdo = Objeto("PieIzquierdo", carlos);
        jugador.cuerpazo = Objeto("Cuerpazo", carlos);
        // Body and head are two SkinnedMeshRenderers under cuerpazo, and GetComponentsInChildren
        // returns them as Cuerpo then Cabeza, so index 1 is the head. Estado calls the body
        // visible only when both are enabled.
        jugador.meshAEstrellar = Nuevo<SkinnedMeshRenderer>("Cuerpo", jugador.cuerpazo);
        // One mesh takes both the star and the crab materials, so the tests check the same
        // renderer for each effect.
        jugador.meshACangrejar = jugador.meshAEstrellar;
        Nuevo<SkinnedMeshRenderer>("Cabeza", jugador.cuerpazo);
        jugador.matOrig = new Material();
        jugador.rainbowEstrellaMaterial = new Material();
        jugador.cangrejoMaterial = new Material();
        // matOrig is what the star and crab tests expect back on the mesh once each effect ends.
        jugador.meshAEstrellar.material = jugador.matOrig;

        jugador.sonidosInicial = Objeto("SonidosInicial");
        jugador.intermezzo = Objeto("Intermezzo");
        jugador.UI_Input_Catalejo = Objeto("UI_Input_Catalejo");
        jugador.UI_Input_ObjetoAccion = Objeto("UI_Input_ObjetoAccion");
        jugador.UI_Input_Retry = Objeto("UI_Input_Retry");
        jugador.videoYouDied = Objeto("VideoYouDied");
        jugador.pastel = Objeto("Pastel");
        jugador.paraguasAbierto = Objeto("ParaguasAbierto", carlos);
        jugador.catalejo = Objeto("Catalejo", carlos);
        jugador.pico = Objeto("Pico", carlos);
        // The pick rests at 10 degrees on z, the angle the pick test expects before and after a
        // swing.
        jugador.pico.transform.localEulerAngles = new Vector3(0, 90, 10);
        jugador.estrella = Objeto("Estrella", carlos);
        jugador.cangrejo = Objeto("Cangrejo", carlos);
        jugador.sombrero = Objeto("Sombrero", carlos);
        // The hat prefab has one child, Copa; the hats test expects each new hat inside the
        // previous hat's Copa, so three hats nest as hat, Copa, hat, Copa, hat.
        jugador.sombreroPrefab = Objeto("SombreroPrefab");
        Objeto("Copa", jugador.sombreroPrefab);
        // These start hidden; the tests read activeSelf of several of them to see which power or
        // screen is on.
        foreach (GameObject oculto in new[] { jugador.intermezzo, jugador.UI_Input_Catalejo,
            jugador.UI_Input_ObjetoAccion, jugador.UI_Input_Retry, jugador.videoYouDied, jugador.paraguasAbierto,
            jugador.catalejo, jugador.pico, jugador.estrella, jugador.cangrejo, jugador.sombrero })
            oculto.SetActive(false);

        jugador.animatorCarlos = carlos.AddComponent<Animator>();
        jugador.animatorNovia = Nuevo<Animator>("Novia");
        jugador.mainCam = Nuevo<CinemachineVirtualCamera>("MainCam");
        jugador.circulanteCam = Nuevo<CinemachineVirtualCamera>("CirculanteCam");
        jugador.catalejoCam = Nuevo<CinemachineVirtualCamera>("CatalejoCam");
        jugador.dolly = Nuevo<CinemachineDollyCart>("Dolly");

        jugador.objetoSonido = Nuevo<AudioSource>("ObjetoSonido");
        jugador.estrellaSonido = Nuevo<AudioSource>("EstrellaSonido");
        jugador.starWarsSonido = Nuevo<AudioSource>("StarWarsSonido");
        jugador.cangrejoSonido = Nuevo<AudioSource>("CangrejoSonido");
        jugador.winSound = Nuevo<AudioSource>("WinSound");
        jugador.anadirSonido = Nuevo<AudioSource>("AnadirSonido");
        jugador.quitarSonido = Nuevo<AudioSource>("QuitarSonido");
        jugador.picarSonido = Nuevo<AudioSource>("PicarSonido");

        // The platform height is nivelAparente × 0.5 + 0.1, so level 0 gives 0.1, level 1 gives
        // 0.6 and level 4 gives 2.1.
        jugador.alturaPorNivel = 0.5f;
        jugador.espaciadoPlataforma = 0.1f;
        // Durations are in seconds; the tests wait 3.1 s to outlast the 3 s powers and 2.1 s to
        // outlast the invincibility.
        jugador.segundosInvincibilidad = 2;
        jugador.segundosParpadeo = 0.1f;
        jugador.segundosParaguas = 3;
        jugador.velocidadReduccion = 0.5f;
        jugador.segundosPicar = 0.5f;
        jugador.segundosEstrella = 3;
        jugador.segundosCangrejo = 3;

        bloqueParent terreno = Nuevo<bloqueParent>("Terreno");
        jugador.bloquePapi = terreno;
        // Terrain and player refer to each other: the platform size reads the player's levels, and
        // the player reaches the platform and pieces through bloquePapi.
        terreno.jugador = jugador;
        terreno.plataforma = Objeto("Plataforma");
        terreno.plataforma.tag = "Placa";
        // The starting height of 0.1 matches level 0 (0 × 0.5 + 0.1).
        terreno.plataforma.transform.localScale = new Vector3(1, jugador.espaciadoPlataforma, 1);
        terreno.plataforma.AddComponent<Collider>();
        terreno.bloquesInicio = Objeto("BloquesInicio");
        // The prefab object is a root, not a child of Terreno, so it is never counted among the
        // terrain's pieces or taken by TomarBloque.
        terreno.bloquePrefab = Nuevo<Bloque>("BloquePrefab");
        terreno.bloquePrefab.gameObject.AddComponent<Collider>();
        terreno.bloquePrefab.gameObject.AddComponent<Renderer>();
        terreno.bloquePrefab.materialTransparente = new Material();
        // Twelve pieces are laid along x every 1.5 units, at 1.5, 3, and so on up to 18.
        terreno.cantidadPiezas = 12;
        terreno.espaciadoPiezas = 1.5f;

        tie = Nuevo<tieFighter>("TieFighter");
        tie._jugadorPies = jugador;

        // Pieces are copied only now, after the prefab has its Collider, Renderer and transparent
        // material, because each copy takes the prefab's components as they stand at that moment.
        terreno.distribuirPiezas();
        // This first frame runs Start on every script of an active object, so the scene has
        // started before any command or assertion.
        EngineStandIn.Frame(segundosFotograma);
    }

    /// <summary>
    /// Runs the rounded number of whole frames: 0.1 s gives 5 and 3.1 s gives 155, while anything
    /// under about half a frame gives none.
    /// </summary>
    public void Esperar(float segundos)
    {
        for (int i = 0; i < System.Math.Round(segundos / segundosFotograma); i++)
            EngineStandIn.Frame(segundosFotograma);
    }

    /// <summary>The player picks up the first piece still on the terrain.</summary>
    public void TomarBloque()
    {
        // Child 0 is the earliest placed piece still on the terrain, and with none left nothing
        // happens. The tests expect a taken piece to leave the terrain, so seven calls leave 5 of
        // 12.
        Transform terreno = jugador.bloquePapi.transform;
        if (terreno.childCount > 0)
            jugador.anadirBloque(terreno.GetChild(0).GetComponent<Bloque>());
    }

    /// <summary>The tie fighter enters the trigger of this collider, as the physics would send it.</summary>
    public void Tie(Collider otro)
    {
        // SendMessage calls, by reflection, every one-parameter OnTriggerEnter on the tie's
        // scripts, passing the collider as physics would.
        tie.gameObject.SendMessage("OnTriggerEnter", otro);
    }

    /// <summary>
    /// The line holds, in order: level and apparent level, block counts on the right and left feet,
    /// hats, active powers, body visibility, platform height, spyglass camera priority, music pitch
    /// and volume, vertical factor, in-play flag, pieces left and position. A line might begin
    /// 'nivel 1/1 pies 1+0 sombreros 0'.
    /// </summary>
    public string Estado()
    {
        SimularInput input = jugador.inputy;
        // Each power that is off gives null and is filtered out, so with none on the line reads
        // 'poderes []'.
        string encendidos = string.Join(",", new[] {
            jugador.Enparaguado ? "paraguas" : null, jugador.Encatalejado ? "catalejo" : null,
            jugador.Empicado ? "pico" : null, jugador.Estrellado ? "estrella" : null,
            jugador.Encangrejado ? "cangrejo" : null }.Where(n => n != null));
        return $"nivel {jugador.Nivel}/{jugador.nivelAparente} pies {jugador.bloquesPieDerecho.Count}+{jugador.bloquesPieIzquierdo.Count}"
            + $" sombreros {jugador.getSombreros()} poderes [{encendidos}]"
            + $" cuerpo {(jugador.cuerpazo.GetComponentsInChildren<SkinnedMeshRenderer>().All(r => r.enabled) ? "visible" : "oculto")}"
            + $" plataforma {jugador.bloquePapi.plataforma.transform.localScale.y:0.##} catalejoCam {jugador.catalejoCam.Priority}"
            + $" musica {jugador.starWarsSonido.pitch:0.##}/{jugador.starWarsSonido.volume:0.##} factorY {input.adicionalY:0.##}"
            + $" enJuego {jugador.bloquePapi.enJuego} terreno {jugador.bloquePapi.transform.childCount} pos {jugador.transform.position}";
    }

    /// <summary>
    /// A null padre leaves the object at the root.
    /// </summary>
    static GameObject Objeto(string nombre, GameObject padre = null)
    {
        GameObject objeto = new GameObject(nombre);
        objeto.transform.parent = padre?.transform;
        return objeto;
    }

    /// <summary>
    /// AddComponent registers MonoBehaviour components with the engine loop, and they get Start on
    /// the next frame.
    /// </summary>
    static T Nuevo<T>(string nombre, GameObject padre = null) where T : Component, new()
    {
        return Objeto(nombre, padre).AddComponent<T>();
    }
}
