/*
 * Each frame, while movimientoLibre is on, moves its object by direccion × velocidad × deltaTime,
 * with the y part scaled by adicionalY; the other methods set those two values or jump to
 * puntoAparicion2.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Moves the player by a simulated input direction while free movement is on.
/// </summary>
public class SimularInput : MonoBehaviour
{
    public PlayerInput playerInput;
    public Vector3 direccion;
    public float velocidad;
    public Transform puntoAparicion2;

    public bool movimientoLibre = true;
    public float adicionalY = 1;

    public void MoverAdicionalY(float factor)
    {
        adicionalY = factor;
    }

    public void MovimientoLibre(bool libre)
    {
        movimientoLibre = libre;
    }

    public void Teleportar2()
    {
        transform.position = puntoAparicion2.position;
    }

    void Update()
    {
        if (movimientoLibre)
        {
            // For example, direccion (0, −1, 1), velocidad 1, adicionalY 0.5 and a 0.02 s frame
            // move the object by (0, −0.01, 0.02).
            transform.position += new Vector3(direccion.x, direccion.y * adicionalY, direccion.z)
                * velocidad * Time.deltaTime;
        }
    }
}
