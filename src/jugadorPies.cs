/*
 * Tracks the player's block stack under two feet, a set of timed power-ups, and the reset of a
 * whole round. anadirBloque places blocks on the right foot and the left foot in turn, and nivel
 * rises with each right-foot block; quitarBloque removes blocks in the reverse order.
 * nivelAparente follows nivel, but the pick can lower it for a while. The power-up setters switch
 * visuals, sounds and timers on, and Update advances each timer and undoes its effect when time
 * runs out, with -1 meaning the timer is idle. Start must run before Update, because blinking and
 * the pick swing use values it caches.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class jugadorPies : MonoBehaviour
{
    /// <summary>
    /// The right list holds the same number of blocks as the left or one more, because anadirBloque
    /// fills the right foot first and quitarBloque empties in reverse.
    /// </summary>
    public List<Bloque> bloquesPieDerecho = new List<Bloque>();
    public List<Bloque> bloquesPieIzquierdo = new List<Bloque>();

    /// <summary>
    /// Read-only level count; after adds and removals through this class it equals
    /// bloquesPieDerecho.Count.
    /// </summary>
    public int Nivel
    {
        get { return nivel; }
    }

    public GameObject pieDerecho;
    public GameObject pieIzquierdo;
    public GameObject cuerpazo;
    SkinnedMeshRenderer[] cuerpazoLista;

    public GameObject sonidosInicial;
    public GameObject intermezzo;
    public SimularInput inputy;

    public GameObject UI_Input_Catalejo;
    public GameObject UI_Input_ObjetoAccion;

    public GameObject UI_Input_Retry;

    public bloqueParent bloquePapi;
    public Animator animatorCarlos;
    public Animator animatorNovia;
    public CinemachineVirtualCamera mainCam;
    public CinemachineVirtualCamera circulanteCam;
    public GameObject pastel;
    public CinemachineDollyCart dolly;

    int nivel = 0;
    /// <summary>
    /// Level reported to the platform; a pick swing lowers it below nivel, and Update raises it
    /// back one step at a time.
    /// </summary>
    public int nivelAparente = 0;

    public float alturaPorNivel;

    public float espaciadoPlataforma;

    /// <summary>
    /// Set in quitarBloque and cleared in LateUpdate, so the Dañado animator bool acts as a
    /// one-shot signal.
    /// </summary>
    bool danado = false;

    [SerializeField]
    bool invencible = false;
    public float segundosInvincibilidad;
    [SerializeField]
    float contadorInvincibilidad = -1;
    /// <summary>
    /// While invincible, the body is hidden from 0 to segundosParpadeo and shown up to twice that,
    /// then the cycle restarts.
    /// </summary>
    float contadorParpadeo = -1;
    public float segundosParpadeo;

    public AudioSource objetoSonido;

    public GameObject paraguasAbierto;
    [SerializeField]
    bool enparaguado = false;
    public float segundosParaguas;
    float contadorParaguas = -1;
    public float velocidadReduccion;

    public bool Enparaguado
    {
        get { return enparaguado; }
        // Turning it on scales vertical movement and music pitch by velocidadReduccion and starts
        // the timer; turning it off restores both to 1 and stops the timer.
        set
        {
            enparaguado = value;
            paraguasAbierto.SetActive(value);
            if (enparaguado)
            {
                objetoSonido.Play();
                starWarsSonido.pitch = velocidadReduccion;
                contadorParaguas = 0;
                inputy.MoverAdicionalY(velocidadReduccion);
            }
            else
            {
                inputy.MoverAdicionalY(1);
                starWarsSonido.pitch = 1;
                contadorParaguas = -1;
            }
        }
    }

    public GameObject catalejo;
    public CinemachineVirtualCamera catalejoCam;
    [SerializeField]
    bool encatalejado = false;
    public bool Encatalejado
    {
        get { return encatalejado; }
        set
        {
            encatalejado = value;
            catalejo.SetActive(value);
            UI_Input_Catalejo.SetActive(value);
            if (encatalejado)
            {
                objetoSonido.Play();
            }
            else
            {
                // Closing the spyglass also drops its camera priority, so the view leaves
                // catalejoCam.
                desCatalejar();
            }
        }
    }

    public GameObject pico;
    [SerializeField]
    bool empicado = false;
    Vector3 picoRotacionInicial;
    public float segundosPicar;
    float contadorRecuperacionPicar = 0;
    float contadorPicar = -1;
    /// <summary>
    /// Only shows or hides the pick and its action prompt; picar starts a swing separately.
    /// </summary>
    public bool Empicado
    {
        get { return empicado; }
        set
        {
            empicado = value;
            pico.SetActive(value);
            UI_Input_ObjetoAccion.SetActive(value);
            if (empicado)
            {
                objetoSonido.Play();
            }
        }
    }

    public GameObject sombrero;
    public GameObject sombreroPrefab;
    [SerializeField]
    List<GameObject> sombreros = new List<GameObject>();

    public int getSombreros()
    {
        return sombreros.Count;
    }

    /// <summary>
    /// The first hat is parented to the sombrero anchor, which is shown; each later hat goes under
    /// the first child of the previous hat, so sombreroPrefab needs at least one child. For
    /// example, a third hat goes under sombreros[1].transform.GetChild(0).
    /// </summary>
    public void anadirSombreros(int cantidad)
    {
        for (int i = 0; i < cantidad; i++)
        {
            GameObject sombreroNuevo;

            if (sombreros.Count <= 0)
            {
                sombrero.SetActive(true);
                sombreroNuevo = Instantiate<GameObject>(sombreroPrefab, sombrero.transform);
            }
            else
            {
                sombreroNuevo = Instantiate<GameObject>(sombreroPrefab, sombreros[sombreros.Count-1].transform.GetChild(0));
                
            }

            sombreros.Add(sombreroNuevo);
        }

        objetoSonido.Play();
    }

    public void quitarSombreros(int cantidad)
    {
        int cantidadAQuitar = cantidad;

        // Removing as many hats as exist, or more, hides the anchor, plays the sound and clamps
        // the amount; removing fewer plays no sound. With zero hats, even cantidad 0 takes this
        // branch.
        if (cantidad >= sombreros.Count)
        {
            sombrero.SetActive(false);
            quitarSonido.Play();
            cantidadAQuitar = sombreros.Count;
        }

        int totalSombreros = sombreros.Count;
        // Removes from the top of the stack down, so children go before their parents; with 5 hats
        // and cantidad 3 it visits i = 4, 3, 2.
        for (int i = totalSombreros - 1; i >= (totalSombreros - cantidadAQuitar); i--)
        {
            Destroy(sombreros[i]);
            sombreros.RemoveAt(i);
        }
    }



    public GameObject estrella;
    [SerializeField]
    bool estrellado = false;
    public float segundosEstrella;
    float contadorEstrella = -1;
    public SkinnedMeshRenderer meshAEstrellar;

    public AudioSource estrellaSonido;
    public AudioSource starWarsSonido;
    public Material rainbowEstrellaMaterial;
    public Material matOrig;

    public bool Estrellado
    {
        get { return estrellado; }
        set
        { 
            estrellado = value;

            if (estrellado)
            {
                estrella.SetActive(value);
                estrellaSonido.Play();
                starWarsSonido.volume = 0.25f;
                meshAEstrellar.material = rainbowEstrellaMaterial;
                contadorEstrella = 0;
            }
            else
            {
                contadorEstrella = -1;
                estrella.SetActive(false);
                meshAEstrellar.material = matOrig;
                starWarsSonido.volume = 1;
                estrellaSonido.Stop();
            }


            
        }
    }

    public GameObject cangrejo;
    [SerializeField]
    bool encangrejado = false;
    public float segundosCangrejo;
    float contadorCangrejo = -1;
    public SkinnedMeshRenderer meshACangrejar;

    public AudioSource cangrejoSonido;
    public Material cangrejoMaterial;

    public bool Encangrejado
    {
        get { return encangrejado; }
        set
        {
            encangrejado = value;

            if (encangrejado)
            {
                cangrejoSonido.Play();
                starWarsSonido.volume = 0.25f;
                meshACangrejar.material = cangrejoMaterial;
                contadorCangrejo = 0;
            }
            else
            {
                contadorCangrejo = -1;
                cangrejo.SetActive(false);
                meshACangrejar.material = matOrig;
                starWarsSonido.volume = 1;
                cangrejoSonido.Stop();
            }
        }
    }



    public GameObject videoYouDied;
    public AudioSource winSound;


    public AudioSource anadirSonido;
    public AudioSource quitarSonido;
    public AudioSource picarSonido;

    // Start is called before the first frame update

    void Start()
    {
        // Caches the skinned meshes under the body so Update can hide and show them while
        // blinking.
        cuerpazoLista = cuerpazo.GetComponentsInChildren<SkinnedMeshRenderer>();

        // Update swings the pick relative to this rotation and restores it after each swing.
        picoRotacionInicial = new Vector3(pico.transform.localEulerAngles.x,
            pico.transform.localEulerAngles.y, pico.transform.localEulerAngles.z);
    }

    public void activarIntermezzo()
    {
        sonidosInicial.SetActive(false);
        // Free movement stays off until resetTodoElTema turns it back on.
        inputy.MovimientoLibre(false);
        intermezzo.SetActive(true);
    }

    public void desactivarIntermezzo()
    {
        intermezzo.SetActive(false);
    }

    public void anadirBloque(Bloque bloque)
    {
        bloque.apagarColision();
        bloque.transparentar();

        // Equal counts mean the next block starts a new level on the right foot; otherwise it goes
        // on the left foot, paired with the newest right block.
        if (bloquesPieDerecho.Count == bloquesPieIzquierdo.Count) //añadir en el derecho
        {
            bloque.transform.parent = pieDerecho.transform;
            if (bloquesPieDerecho.Count > 0)
            {
                // Uses nivel before the increment, so each new right block sits one alturaPorNivel
                // lower; with alturaPorNivel 0.5 and nivel 2, y = -1.
                bloque.transform.localPosition = new Vector3(0, (-alturaPorNivel) * nivel, 0);
            }
            else
                bloque.transform.localPosition = Vector3.zero;
            

            bloquesPieDerecho.Add(bloque);

            nivel++;
            nivelAparente++;
            bloquePapi.actualizarTamanoPlataforma();
        }

        else //añadir en el izquierdo
        {
            bloque.transform.parent = pieIzquierdo.transform;
            if (bloquesPieIzquierdo.Count > 0)
            {
                // The matching right block has already raised nivel, so this equals
                // -(nivel-1)·alturaPorNivel, the same height as that block; with nivel 3 and
                // alturaPorNivel 0.5, y = -1.
                bloque.transform.localPosition = new Vector3(0, alturaPorNivel - alturaPorNivel * nivel, 0);
            }
            else
                bloque.transform.localPosition = Vector3.zero;

            bloquesPieIzquierdo.Add(bloque);
        }

        anadirSonido.Play();
    }

    public void quitarBloque(int numBloques, bool conInvincibilidad)
    {
        // While invincible, or with no blocks, the hit is ignored entirely, including the
        // animation and the sound.
        if (bloquesPieDerecho.Count > 0 && !invencible)
        {
            for (int i = 0; i < numBloques; i++)
            {
                if (bloquesPieDerecho.Count == 0)
                    break;

                // This is the reverse of anadirBloque: a full pair loses its left block first, and
                // only removing a right block lowers the level. Starting from full pairs,
                // numBloques 10 lowers nivel by 5.
                if (bloquesPieDerecho.Count == bloquesPieIzquierdo.Count)
                {
                    Destroy(bloquesPieIzquierdo[bloquesPieIzquierdo.Count - 1].gameObject);
                    bloquesPieIzquierdo.RemoveAt(bloquesPieIzquierdo.Count - 1);
                }
                else
                {
                    Destroy(bloquesPieDerecho[bloquesPieDerecho.Count - 1].gameObject);
                    bloquesPieDerecho.RemoveAt(bloquesPieDerecho.Count - 1);
                    nivel--;
                    nivelAparente--;
                }
            }

            bloquePapi.actualizarTamanoPlataforma();

            // LateUpdate clears this bool again through danado.
            animatorCarlos.SetBool("Dañado", true);
            danado = true;
            quitarSonido.Play();

            // The timer then runs in Update, which also makes the body blink.
            if (conInvincibilidad)
            {
                invencible = true;
                contadorInvincibilidad = 0;
            }
        }
    }

    /// <summary>
    /// Destroys every block on both feet and zeroes both levels, with no damage effects and no
    /// invincibility check.
    /// </summary>
    public void quitarBloques()
    {
        foreach (Bloque bloque in bloquesPieDerecho)
            Destroy(bloque.gameObject);

        foreach (Bloque bloque in bloquesPieIzquierdo)
            Destroy(bloque.gameObject);

        bloquesPieDerecho.Clear();
        bloquesPieIzquierdo.Clear();

        nivel = 0;
        nivelAparente = 0;
        bloquePapi.actualizarTamanoPlataforma();
    }

    public void picar()
    {
        // A swing starts only when there is an apparent level to remove and no swing is running;
        // starting one also restarts the recovery timer.
        if (nivelAparente > 0)
        {
            if (contadorPicar < 0)
            {
                contadorPicar = 0;
                contadorRecuperacionPicar = 0;
            }
        }
    }

    public void catalejar()
    {
        // The higher priority lets Cinemachine put the spyglass camera live over lower-priority
        // cameras; desCatalejar sets it back to 0.
        catalejoCam.Priority = 12;
    }

    public void desCatalejar()
    {
        catalejoCam.Priority = 0;
    }

    /// <summary>
    /// Turns power-ups off through their setters, so their off branches restore sound, materials,
    /// movement speed and camera. It then clears hats and blocks before the platform pieces are
    /// redistributed and the player is teleported.
    /// </summary>
    public void resetTodoElTema()
    {
        winSound.Stop();
        winSound.enabled = false;
        inputy.playerInput.enabled = true;
        inputy.playerInput.SwitchCurrentActionMap("Player");


        Encangrejado = false;
        Estrellado = false;
        Encatalejado = false;
        Enparaguado = false;

        quitarSombreros(sombreros.Count);
        Empicado = false;

        animatorCarlos.SetBool("Bailongo", false);
        animatorNovia.SetBool("Parada", false);
        circulanteCam.Priority = 0;
        mainCam.LookAt = pastel.transform;
        dolly.m_Position = 0;
        quitarBloques();

        bloquePapi.quitarBloquesTerreno();



        bloquePapi.distribuirPiezas();
        inputy.MovimientoLibre(true);

        UI_Input_Catalejo.SetActive(false);
        UI_Input_ObjetoAccion.SetActive(false);
        UI_Input_Retry.SetActive(false);


        videoYouDied.SetActive(false);

        bloquePapi.desJugar(true);
        inputy.Teleportar2();
        bloquePapi.bloquesInicio.SetActive(true);
        //cosas para que esto vuelva a empezar igual que empezó
    }

    void Update()
    {
        // Each timer follows one pattern: -1 is idle, it counts up from 0 to its limit, and the
        // first frame at or past the limit ends the effect.
        if (contadorInvincibilidad >= 0 && contadorInvincibilidad < segundosInvincibilidad)
        {
            contadorInvincibilidad += Time.deltaTime;
        }
        else if (contadorInvincibilidad >= segundosInvincibilidad)
        {
            contadorInvincibilidad = -1;
            invencible = false;
        }

        if (contadorParaguas >= 0 && contadorParaguas < segundosParaguas)
        {
            contadorParaguas += Time.deltaTime;
        }
        else if (contadorParaguas >= segundosParaguas)
        {
            // The setter sets contadorParaguas back to -1, which ends this branch.
            Enparaguado = false;
        }

        if (contadorEstrella >= 0 && contadorEstrella < segundosEstrella)
        {
            contadorEstrella += Time.deltaTime;
        }
        else if (contadorEstrella >= segundosEstrella)
        {
            contadorEstrella = -1;
            estrella.SetActive(false);
            meshAEstrellar.material = matOrig;
            starWarsSonido.volume = 1;
            estrellaSonido.Stop();
            estrellado = false;
        }

        if (contadorCangrejo >= 0 && contadorCangrejo < segundosCangrejo)
        {
            contadorCangrejo += Time.deltaTime;
        }
        else if (contadorCangrejo >= segundosCangrejo)
        {
            contadorCangrejo = -1;
            cangrejo.SetActive(false);
            meshACangrejar.material = matOrig;
            starWarsSonido.volume = 1;
            cangrejoSonido.Stop();
            encangrejado = false;
        }

        if (contadorParpadeo >= 0 && contadorParpadeo < segundosParpadeo)
        {
            foreach (SkinnedMeshRenderer cuerpo in cuerpazoLista)
                cuerpo.enabled = false;


            contadorParpadeo += Time.deltaTime;
        }
        else if (contadorParpadeo >= segundosParpadeo && contadorParpadeo < (segundosParpadeo*2))
        {
            foreach (SkinnedMeshRenderer cuerpo in cuerpazoLista)
                cuerpo.enabled = true;


            contadorParpadeo += Time.deltaTime;
        }
        else if(invencible)
        {
            contadorParpadeo = 0;
        }
        else
        {
            contadorParpadeo = -1;
        }

        if (contadorPicar >= 0 && contadorPicar < segundosPicar)
        {
            contadorPicar += Time.deltaTime;
            // Rotates the pick around local z in proportion to elapsed time, up to 120 degrees;
            // halfway through segundosPicar it is at +60.
            pico.transform.localEulerAngles = new Vector3(picoRotacionInicial.x, 
                picoRotacionInicial.y, picoRotacionInicial.z + (120*(contadorPicar/segundosPicar)));
        }
        else if(contadorPicar >= segundosPicar) //ya se acabó de picar
        {
            contadorPicar = -1;
            pico.transform.localEulerAngles = picoRotacionInicial;


            // A finished swing lowers only the apparent level; the blocks and nivel stay as they
            // are.
            nivelAparente--;
            bloquePapi.actualizarTamanoPlataforma();

            picarSonido.Play();
        }
        else if(nivelAparente < nivel)
        {
            if(contadorRecuperacionPicar < segundosPicar)
            {
                contadorRecuperacionPicar += Time.deltaTime;
            }
            else
            {
                contadorRecuperacionPicar = 0;
                nivelAparente++;
                bloquePapi.actualizarTamanoPlataforma();
                anadirSonido.Play();
            }
            
        }
    }

    private void LateUpdate()
    {
        // Clears the flag that quitarBloque set, so Dañado stays true only until this LateUpdate.
        if (danado)
        {
            animatorCarlos.SetBool("Dañado", false);
            danado = false;
        }
    }
}
