/*
 * Drives an enemy that aims and fires at the player while close enough: each frame in range it
 * enables the IK solvers, faces the player and asks the inventory to attack, and out of range it
 * disables the IK. The inventory weapon's AttackComplete event plays the shot animation. The
 * health death event plays the die animation and deactivates the object half a second later. The
 * player reference is taken from GameManager on every enable.
 */
using UnityEngine;

/// <summary>
/// this script use for check action on Object enemy
/// </summary>
public class EnemyGun : MonoBehaviour
{
    public bool autoRotate;
    public SimpleCCD[] listIk;
    public GameObject player;
    public Transform ikRoate;
    public float distanceAttack;
    public InventoryManager inventory;
    private HealthController health;
    private Animator anima;
    private void Awake()
    {
        anima = GetComponent<Animator>();
        if (inventory == null)
        {
            inventory = GetComponent<InventoryManager>();
        }
        health = GetComponent<HealthController>();
        health.OnStateDead += EnemyDealth;
    }
    private void OnEnable()
    {
        inventory.currentWeapon.AttackComplete += AttackComplet;
        player = GameManager.Instance.playerTranform.gameObject;
    }
    private void OnDisable()
    {
        inventory.currentWeapon.AttackComplete -= AttackComplet;
    }
    // Update is called once per frame
    void Update()
    {
        // distanceAttack is compared with a squared distance, so it holds the squared range; e.g.
        // 25 means 5 units, the radius the gizmo draws.
        if (player != null && player.activeSelf && (player.transform.position - transform.position).sqrMagnitude < distanceAttack)
        {
            AtiveIk(true);
            CheckRotate();
            Attack();
        }
        else
        {
            AtiveIk(false);
        }
    }
    private void EnemyDealth()
    {
        anima.SetTrigger("die");
        Invoke(nameof(Die), 0.5f);
    }
    private void Die()
    {
        gameObject.SetActive(false);
    }
    private void CheckRotate()
    {
        var dir = player.transform.position - ikRoate.position;
        if (player.transform.position.x < transform.position.x)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, 180, transform.eulerAngles.z);
            if (autoRotate)
            {
                // Points ikRoate's local x axis at the player within the XY plane, with forward
                // flipped to match the mirrored body.
                ikRoate.rotation = Quaternion.LookRotation(-Vector3.forward, Vector3.Cross(-Vector3.forward, dir));
            }
        }
        else
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, transform.eulerAngles.z);
            if (autoRotate)
            {
                ikRoate.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.Cross(Vector3.forward, dir));
            }
        }
    }
    private void AtiveIk(bool active)
    {
        foreach (SimpleCCD ik in listIk)
        {
            // Writes enabled only for solvers not already in the wanted state.
            if (ik.enabled == !active)
            {
                ik.enabled = active;
            }
        }
    }
    private void AttackComplet()
    {
        anima.SetTrigger("shot");
    }
    public void Attack()
    {
        inventory.Attack();
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, Mathf.Sqrt(distanceAttack));
    }
}
