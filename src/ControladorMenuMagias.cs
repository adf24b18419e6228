using UnityEngine;
using UnityEngine.UIElements;
using System;
using System.Collections.Generic;

/// <summary>
/// Radial spell menu in UI Toolkit: four direction buttons map to spell types, and each button is
/// enabled only while its spell is unlocked.
/// </summary>
public class ControladorMenuMagias : MonoBehaviour
{
    [Header("UI Toolkit")]
    public UIDocument menuMagias;

    // Referencias internas que se obtendrán de uiDocument
    private VisualElement rootElementMenuMagias;

    [Header("Referencias de Magia")]
    public UsarMagia usarMagiaScript;

    private bool _menuAbierto = false;  // ← estado actual del menú (abierto o cerrado)

    // Un pequeño "struct" o clase para guardar cada botón y su tipo de magia
    private List<(Button botonUI, UsarMagia.TipoDeMagia tipo)> botonesMenu = new List<(Button, UsarMagia.TipoDeMagia)>();

    // Botón actual bajo el cursor (opcional, para hover)
    private Button botonSeleccionado = null;

    /// <summary>
    /// Se dispara cuando el jugador hace clic en un botón desbloqueado.
    /// Esto facilita que el UsarMagia.cs u otro script se “suscriban” para saber qué magia pidió el jugador.
    /// </summary>
    public System.Action<UsarMagia.TipoDeMagia> OnMagiaSeleccionadaPorClic;

    public bool EstaMenuAbierto => _menuAbierto;

    /// <summary>
    /// Work is done in Awake so the button list and the unlock subscription exist before
    /// UsarMagia.Awake might unlock starting spells, if this script runs first.
    /// </summary>
    private void Awake()
    {
        // 1) Obtenemos la referencia al VisualElement raíz del UIDocument
        rootElementMenuMagias = menuMagias.rootVisualElement;

        // 2) Inicialmente ocultamos el menú
        
        rootElementMenuMagias.style.display = DisplayStyle.None;

        // 3) Si no se asignó en el inspector, lo cogemos en este mismo GameObject
        if (usarMagiaScript == null)
        {
            // Buttons below query this reference in their callbacks; with a null value every
            // button stays locked.
            usarMagiaScript = GetComponent<UsarMagia>();
        }

        // 4) Registramos los eventos de cada botón.
        //    Los nombres (ej.: "magia-arriba-btn") deben coincidir con el name de tus botones en el UXML.
        RegistrarBoton("magia-arriba-btn", UsarMagia.TipoDeMagia.Espectro);
        RegistrarBoton("magia-derecha-btn", UsarMagia.TipoDeMagia.Levitar);
        RegistrarBoton("magia-abajo-btn", UsarMagia.TipoDeMagia.Destruir);
        RegistrarBoton("magia-izquierda-btn", UsarMagia.TipoDeMagia.DeshacerMagia);

        // 5) Registrar el botón central para cerrar el menú (opcional)
        var centroBtn = rootElementMenuMagias.Q<Button>("magia-centro-btn");
        // The center button is optional; if it is missing, the menu can only be closed by calling
        // Cerrar from outside.
        centroBtn?.RegisterCallback<ClickEvent>(_ => Cerrar());

        // 6) Suscribir desbloqueo de magias
        if (usarMagiaScript != null)
        {
            // Without this subscription, buttons would only refresh when Abrir is called.
            usarMagiaScript.OnMagiaDesbloqueada += HabilitarBotonPorTipo;
        }
        else
        {
            Debug.LogWarning("menuMagias: falta referencia a UsarMagia para controlar botones.");
        }
    }

    private void OnDestroy()
    {
        if (usarMagiaScript != null)
        {
            usarMagiaScript.OnMagiaDesbloqueada -= HabilitarBotonPorTipo;
        }
    }

    /// <summary>
    /// Obtiene el botón por nombre desde el VisualElement raíz y lo guarda junto con su TipoDeMagia.
    /// También le añadimos un callback de click y de hover.
    /// </summary>
    private void RegistrarBoton(string nombreBtn, UsarMagia.TipoDeMagia tipo)
    {
        // 1) Localizamos el Button en el VisualElement raíz que recibimos
        var botonUI = rootElementMenuMagias.Q<Button>(nombreBtn);
        if (botonUI == null)
        {
            Debug.LogWarning($"Botón '{nombreBtn}' no encontrado en el menú.");
            // A missing button is skipped, so its spell never appears in botonesMenu or in the
            // hover selection.
            return;
        }

        // 2) Agregamos a la lista para mantener trackeado qué magia corresponde
        botonesMenu.Add((botonUI, tipo));

        // 3) Registramos el callback al hacer clic:
        botonUI.RegisterCallback<ClickEvent>(evt =>
        {
            // The unlock check is repeated on click because the button's enabled state may be
            // stale between refreshes.
            if (usarMagiaScript.EstaDesbloqueada(tipo))
            {
                // Disparamos evento para otros scripts
                OnMagiaSeleccionadaPorClic?.Invoke(tipo);
            }
        });

        // 4) Callback de hover (pointer enter)
        botonUI.RegisterCallback<PointerEnterEvent>(evt =>
        {
            if (usarMagiaScript.EstaDesbloqueada(tipo))
            {
                // Only unlocked buttons become the hover selection, so hovering a locked one keeps
                // the previous value.
                botonSeleccionado = evt.target as Button;
            }
        });

        // 5) Callback de salir del hover (pointer leave)
        botonUI.RegisterCallback<PointerLeaveEvent>(evt =>
        {
            // The selection is cleared only if the pointer leaves the button that set it, so a
            // leave from some other button does not clear a newer hover.
            if (botonSeleccionado == evt.target as Button)
                botonSeleccionado = null;
        });

        // 6) Lógica de estado inicial (desbloqueado o bloqueado)
        ActualizarEstadoBoton(botonUI, tipo);
    }

    /// <summary>
    /// Muestra el menú y libera el cursor.
    /// </summary>
    public void Abrir()
    {
        _menuAbierto = true;

        // Mostramos el contenido del UI Document
        rootElementMenuMagias.style.display = DisplayStyle.Flex;

       // Desbloqueamos y mostramos el cursor del sistema
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // Reseteamos selección de hover (opcional)
        botonSeleccionado = null;

        // Opcional: recalcular estado de botones (por si cambiaron desbloqueos)
        foreach (var (btn, tipo) in botonesMenu)
        {
            // Refreshing on open catches unlocks that raised no event, such as spells cleared by a
            // reload.
            ActualizarEstadoBoton(btn, tipo);
        }
    }

    /// <summary>
    /// Cierra el menú y bloquea el cursor.
    /// </summary>
    public void Cerrar()
    {
        _menuAbierto = false;

        // Ocultamos el UI Document
        rootElementMenuMagias.style.display = DisplayStyle.None;

        // Bloqueamos el cursor en el centro y lo ocultamos
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // Reseteamos selección de hover
        botonSeleccionado = null;
    }

    /// <summary>
    /// Devuelve la magia actualmente bajo el cursor si el menú está abierto.
    /// Si no hay botón seleccionado o no está desbloqueada, retorna TipoDeMagia.Ninguna.
    /// </summary>
    public UsarMagia.TipoDeMagia SeleccionarMagiaPorHover()
    {
        if (botonSeleccionado == null)
            return UsarMagia.TipoDeMagia.Ninguna;

        foreach (var (btn, tipo) in botonesMenu)
        {
            if (btn == botonSeleccionado && usarMagiaScript.EstaDesbloqueada(tipo))
            {
                return tipo;
            }
        }
        return UsarMagia.TipoDeMagia.Ninguna;
    }

    /// <summary>
    /// Cuando el UsarMagia avise que se desbloqueó una nueva magia, actualizamos ese botón.
    /// </summary>
    private void HabilitarBotonPorTipo(UsarMagia.TipoDeMagia magiaQueSeDesbloquea)
    {
        foreach (var (btn, tipo) in botonesMenu)
        {
            if (tipo == magiaQueSeDesbloquea)
            {
                ActualizarEstadoBoton(btn, tipo); 
                // Each spell type is registered only once, so the loop can stop at the first
                // match.
                break;
            }
        }
    }

    /// <summary>
    /// Comprueba si la magia está desbloqueada y ajusta el botón (clase USS + estado “enabled”/“disabled”).
    /// </summary>
    private void ActualizarEstadoBoton(Button btn, UsarMagia.TipoDeMagia tipo)
    {
        bool desbloqueado = usarMagiaScript != null && usarMagiaScript.EstaDesbloqueada(tipo);
        
        // SetEnabled also blocks pointer events on locked buttons, in addition to the USS classes
        // below.
        btn.SetEnabled(desbloqueado);
        
        if (desbloqueado)
        {
            btn.RemoveFromClassList("boton-bloqueado");
            btn.AddToClassList("boton-desbloqueado");
        }
        else
        {
            btn.RemoveFromClassList("boton-desbloqueado");
            btn.AddToClassList("boton-bloqueado");
        }
    }
}
