/*
 * Reads commands line by line until the reader ends and turns each into a player call, a scene
 * step or a hit from the tie fighter, writing the scene's state line after each. It first writes
 * the help and the starting state. A line it does not recognise writes the help again and no
 * state. Taking the reader and writer as arguments lets the tests feed in a string and read back
 * the output.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Turns each typed line into what the engine, the player's input or another game script would
/// send to the scene, and prints the state that follows.
/// </summary>
public static class Programa
{
    const string ayuda = "órdenes: bloque | tie Player | tie Placa | paraguas | catalejo | pico | estrella | cangrejo"
        + " | sombreros N | catalejar | descatalejar | picar | intermezzo | desintermezzo | reintentar | esperar S";

    public static void Main()
    {
        Ejecutar(Console.In, Console.Out);
    }

    public static void Ejecutar(TextReader entrada, TextWriter salida)
    {
        // A fresh Escena clears the engine loop's script list and plays one frame before the first
        // state line.
        Escena escena = new Escena();
        jugadorPies jugador = escena.jugador;
        salida.WriteLine(ayuda);
        salida.WriteLine(escena.Estado());

        string linea;
        while ((linea = entrada.ReadLine()) != null)
        {
            // Empty entries are dropped and the parts rejoined with single spaces, so '  tie
            // Player ' still matches the 'tie Player' case.
            string[] partes = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float numero = 0;
            // A number counts only when there are exactly two words and the second parses;
            // 'esperar' alone or 'esperar 1 2' falls through to the help.
            bool conNumero = partes.Length == 2 && float.TryParse(partes[1], out numero);
            switch (string.Join(" ", partes))
            {
                case "bloque": escena.TomarBloque(); break;
                case "tie Player": escena.Tie(jugador.GetComponent<Collider>()); break;
                case "tie Placa": escena.Tie(jugador.bloquePapi.plataforma.GetComponent<Collider>()); break;
                case "paraguas": jugador.Enparaguado = true; break;
                case "catalejo": jugador.Encatalejado = true; break;
                case "pico": jugador.Empicado = true; break;
                case "estrella": jugador.Estrellado = true; break;
                case "cangrejo": jugador.Encangrejado = true; break;
                case "catalejar": jugador.catalejar(); break;
                case "descatalejar": jugador.desCatalejar(); break;
                case "picar": jugador.picar(); break;
                case "intermezzo": jugador.activarIntermezzo(); break;
                case "desintermezzo": jugador.desactivarIntermezzo(); break;
                case "reintentar": jugador.resetTodoElTema(); break;
                default:
                    // The count is truncated, so 'sombreros 2.9' adds 2.
                    if (conNumero && partes[0] == "sombreros")
                        jugador.anadirSombreros((int)numero);
                    else if (conNumero && partes[0] == "esperar")
                        escena.Esperar(numero);
                    else
                    {
                        salida.WriteLine(ayuda);
                        // continue skips the state line, so an unknown word like 'volar' prints
                        // only the help.
                        continue;
                    }
                    break;
            }
            salida.WriteLine(escena.Estado());
        }
    }
}
