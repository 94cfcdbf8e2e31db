/*
 * Damages the player when this trigger touches an object tagged Placa or Player, unless the star
 * power-up is active.
 */
using UnityEngine;

public class tieFighter : MonoBehaviour
{

    public jugadorPies _jugadorPies;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag.Equals("Placa") ||
            other.gameObject.tag.Equals("Player"))
        {
            if(!_jugadorPies.Estrellado)
            {
                // Hats absorb the hit three at a time; only without hats are ten blocks removed,
                // with invincibility.
                if(_jugadorPies.getSombreros()>0)
                {
                    _jugadorPies.quitarSombreros(3);
                }
                else
                {
                    _jugadorPies.quitarBloque(10, true);
                }
            }

            
        }
    }

}
