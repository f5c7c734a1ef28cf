/*
 * Moves the player root each frame from the W, A, S and D keys through its CharacterController, at
 * walk or run speed. Whether it runs comes from FPSinput, which Start finds.
 */
using System;
using UnityEngine;

/// <summary>
/// Moves the player root from the movement keys through its CharacterController.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class FPScontroller : MonoBehaviour
{
    [Serializable]
    public class CharacterMotorMovement
    {
        public float walkSpeed = 4f;
        public float runSpeed = 8f;
        [HideInInspector]
        public Vector3 velocity;
    }

    public CharacterMotorMovement movement = new CharacterMotorMovement();
    [HideInInspector]
    public bool Walking;

    CharacterController controller;
    FPSinput input;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
    }

    void Start()
    {
        input = GetComponentInChildren<FPSinput>(true);
    }

    void Update()
    {
        var direction = new Vector3(Axis(KeyCode.D, KeyCode.A), 0, Axis(KeyCode.W, KeyCode.S));
        Walking = direction != Vector3.zero;
        // Normalizing keeps diagonals at the same speed, so W plus D gives 4 units per second at
        // walk speed, not 5.66.
        movement.velocity = transform.rotation * direction.normalized * (input.running ? movement.runSpeed : movement.walkSpeed);
        controller.Move(movement.velocity * Time.deltaTime);
    }

    static float Axis(KeyCode positive, KeyCode negative)
    {
        // Holding both keys of a pair gives 0.
        return (CFInput.GetKey(positive) ? 1 : 0) - (CFInput.GetKey(negative) ? 1 : 0);
    }
}
