/*
 * Moves a cloud back and forth across the area covered by the renderers under "background". Start
 * measures that area, picks a random direction and row, and places the cloud at the matching edge.
 * Update moves the cloud at speed until it passes 2.5 units beyond the far edge. It then waits
 * interval seconds, picks a new random row and reverses direction.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public enum direction
    {
        LEFT,
        RIGHT,
        UP,
        DOWN

    };

    private direction curDirection = direction.RIGHT;

    /// <summary>
    /// A default Bounds is centred at the origin with zero size, and Encapsulate only grows it, so
    /// the measured area always includes the origin.
    /// </summary>
    private Bounds bounds;//размеры карты
    public float yPos = 34f;
    public float interval = 0.12f;
    public float speed = 0.14f;  //Скорость облака
    private float rightBorder;
    private float leftBorder;
    private direction prevDirection;
    /// <summary>
    /// Seconds left to pause before moving again, set to interval at each turn.
    /// </summary>
    private float timeToWait; //время ожидания

    private void Show(bool visability)
    {
        // Writes the renderer flag only when it changes.
        if (renderer.enabled != visability)
        {
            renderer.enabled = visability;
        }
    }

    // Use this for initialization
    void Start()
    {

        GameObject background = GameObject.Find("background");
        if (background != null)
        {
            //получаем относительные размеры
            Renderer[] renderers = background.GetComponentsInChildren<Renderer>();
            foreach (Renderer ren in renderers)
            {
                bounds.Encapsulate(ren.bounds);
            }
        }
        // The turning borders lie 2.5 units outside the measured area on each side.
        leftBorder = bounds.min.x - 2.5f; // Левая граница карты
        rightBorder = bounds.max.x + 2.5f; // Правая граница карты

        int rnd = Random.Range(0, 100);
        // With integer arguments, Random.Range returns -8 to 7 inclusive.
        yPos = Random.Range(-8, 8);
        if (rnd < 50)
            curDirection = direction.LEFT;
        else
            curDirection = direction.RIGHT;

        float addHeight = 1; //+высота относительно плоскости
        //Ставим позицию относительно карты
        if (curDirection == direction.RIGHT)
        {
            prevDirection = direction.LEFT;
            // The area's y extent is used as world z, and the cloud starts at the area's edge
            // rather than at the border.
            transform.position = new Vector3(bounds.min.x, transform.position.y + addHeight, (bounds.min.y + yPos));
        }
        else
        {
            prevDirection = direction.RIGHT;
            transform.position = new Vector3(bounds.max.x, transform.position.y + addHeight, (bounds.min.y + yPos));
        }
        // Scales the cloud to texture pixels divided by 100.
        transform.localScale = new Vector3(renderer.sharedMaterial.mainTexture.width / 100f, renderer.sharedMaterial.mainTexture.height / 100f, 1);
    }

    void Update()
    {

        // Without "background" or any renderer under it, the size stays zero and the cloud never
        // moves.
        if (bounds.size == Vector3.zero) return; //если не удалось рассчитать размеры - возврат
        if (timeToWait > 0) //если задано время ожидания - выход
        {
            timeToWait -= Time.deltaTime;
            return;
        }

        //Если направление вправо
        if (curDirection == direction.RIGHT)
        {
            if (transform.position.x <= rightBorder)  //если не достигла границы
            {
                // Translate relative to its own transform moves the cloud along its local x axis.
                transform.Translate(speed * Time.deltaTime, 0, 0, transform); //передвигаем
            }
            else
            {
                // prevDirection always holds the opposite of curDirection, so this branch runs
                // every time the border is passed.
                if (curDirection != prevDirection) //поменять напраление
                {
                    timeToWait = interval;
                    yPos = Random.Range(-8, 8);
                    transform.position = new Vector3(transform.position.x, transform.position.y, (bounds.min.y + yPos));
                    prevDirection = curDirection;
                    // Because the LEFT block follows in the same call, a cloud that has just
                    // turned left also takes one step left this frame, before the wait begins.
                    curDirection = direction.LEFT;
                }
            }
        }

        //Если направление влево
        if (curDirection == direction.LEFT)
        {
            if (transform.position.x >= leftBorder)
            {
                transform.Translate(-speed * Time.deltaTime, 0, 0, transform);
            }
            else
            {
                if (curDirection != prevDirection)
                {
                    timeToWait = interval;
                    yPos = Random.Range(-8, 8);
                    transform.position = new Vector3(transform.position.x, transform.position.y, (bounds.min.y + yPos));
                    prevDirection = curDirection;
                    curDirection = direction.RIGHT;
                }
            }
        }
    }
}
