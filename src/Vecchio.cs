/*
 * Drives a wandering NavMesh character that, after a random wait, raises a timed request and shows
 * it in a bubble with a shrinking, colour-graded fill. Update advances three timers: one for
 * random voice lines, one for picking a new wander point and one that draws a request via
 * NewRichiesta and counts down its tempo. SolveRequest resets the request cycle and adds points to
 * the shared reputation. Muori also adds points, then turns the body into a physics object and
 * destroys this component. Start must run first because it finds scene objects by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class Vecchio : MonoBehaviour
{

    AudioSource srcAudio;
    public AudioClip[] voglioMorire = new AudioClip[3];
    public AudioClip[] requests = new AudioClip[3];
    public AudioClip[] satisfaction = new AudioClip[3];
    public AudioClip[] random = new AudioClip[9];
    public bool goToSpawnTarget;

    public Vector2 tempoRandomRichieste;
    float randTimerRichiesta;

    public GameObject img;
    public Image Fumetto;
    public Image Tempo;
    public Gradient colore;

    /// <summary>
    /// This size is replaced in Start by the child count of Richieste.
    /// </summary>
    Richiesta[] richieste = new Richiesta[10];
    Richiesta randomRichiesta = null;

    public Vector2 changeDestinationTimeRandom;
    public float maxDistanceRandomTarget;

    public float durataCadavere = 10f;
    float changeDestinationTime;
    float timerDestination = 0f;
    float timerRichiesta = 0f;
    float timerWaitRichiesta = 0f;
    float timerRandomFrase = 0f;
    float delayRandomFrase;
    NavMeshAgent agent;
    NavMeshHit hit;

    Canvas canvas;
    Reputation reputation;
    Transform target;
    Vector3 targetSpawnPos;
    Vector3 lastPosition;
    public Animator camminata;

    void Start()
    {
        // The integer overload excludes the maximum, so the delay is 7 to 11 whole seconds.
        delayRandomFrase = Random.Range(7, 12);

        srcAudio = GetComponent<AudioSource>();

        lastPosition = transform.position;

        targetSpawnPos = GameObject.Find("SpawnTarget").transform.position;
        canvas = GetComponentInChildren<Canvas>();
        agent = GetComponent<NavMeshAgent>();
        // Fills hit before the first Update so SetDestination has a valid point.
        RandomPosition(maxDistanceRandomTarget);
        randTimerRichiesta = Random.Range(tempoRandomRichieste.x, tempoRandomRichieste.y);
        reputation = GameObject.Find("GUI").GetComponent<Reputation>();
        target = GameObject.Find("Infermieramentaziona").transform;
        Transform t = GameObject.Find("Richieste").transform;
        // One slot per child of Richieste, so NewRichiesta draws only filled requests.
        richieste = new Richiesta[t.childCount];
        for (byte i = (byte)t.childCount, x = 0; x < i; x++) richieste[x] = t.GetChild(x).GetComponent<Richiesta>();
    }

    void Update()
    {
        timerRandomFrase += Time.deltaTime;

        if (timerRandomFrase >= delayRandomFrase)
        {
            timerRandomFrase = 0f;
            srcAudio.clip = random[Random.Range(0, random.Length)];
            srcAudio.Play();
            delayRandomFrase = Random.Range(7, 12);
        }

        // The walk animation runs only while the body moved more than 0.001 units since the last
        // frame.
        if (camminata != null) camminata.enabled = Vector3.Distance(lastPosition, transform.position) > 0.001f;

        
        lastPosition = transform.position;

        // The target's height is replaced by our own, so the canvas only turns around the vertical
        // axis.
        canvas.transform.rotation = Quaternion.LookRotation(transform.position - new Vector3(target.position.x, transform.position.y, target.position.z));

        timerDestination += Time.deltaTime;
        timerWaitRichiesta += Time.deltaTime;

        if (timerWaitRichiesta >= randTimerRichiesta)
        {
            // A request is drawn only on the first frame after the wait expires; later frames keep
            // counting it down.
            if (randomRichiesta == null) NewRichiesta();

            timerRichiesta += Time.deltaTime;
            // With tempo 20 and 5 seconds elapsed, t is 1 - 5/20 = 0.75, which drives both the
            // fill and the gradient colour.
            float t = 1f - timerRichiesta / randomRichiesta.tempo;
            Tempo.fillAmount = t;
            Tempo.color = colore.Evaluate(t);

            if (timerRichiesta >= randomRichiesta.tempo)
            {
                // On timeout both paths cost 15 points: a Parla request is resolved, any other
                // kills the character with daSolo set.
                if (randomRichiesta.Parla) SolveRequest(-15); else Muori(-15, true);
            }
        }

        // While heading to the spawn target, no new wander points are chosen.
        if (!goToSpawnTarget && timerDestination >= changeDestinationTime)
        {
            timerDestination = 0f;
            RandomPosition(maxDistanceRandomTarget);
        }

        if (agent != null && agent.enabled)
        {
            // The destination is reapplied every frame.
            if (goToSpawnTarget) agent.SetDestination(targetSpawnPos);
            else agent.SetDestination(hit.position);
        }
    }

    void RandomPosition(float distance)
    {
        Vector3 randDest = Random.insideUnitSphere * distance;
        randDest += transform.position;
        // Area mask 1 limits sampling to the first NavMesh area.
        NavMesh.SamplePosition(randDest, out hit, distance, 1);
        changeDestinationTime = Random.Range(changeDestinationTimeRandom.x, changeDestinationTimeRandom.y);
    }

    public void NewRichiesta()
    {
        randomRichiesta = richieste[Random.Range(0, richieste.Length)];
        img.SetActive(true);
        Fumetto.sprite = randomRichiesta.sprite;

        // For voglioMorire requests the countdown is hidden, but Update still times it out.
        if (randomRichiesta.voglioMorire) Tempo.enabled = false; else Tempo.enabled = true;

        Tempo.fillAmount = 1f;
        Tempo.color = colore.Evaluate(1f);

        if (randomRichiesta.voglioMorire)
        {
            srcAudio.clip = voglioMorire[Random.Range(0, voglioMorire.Length)];
            srcAudio.Play();
        }
        else if (!randomRichiesta.Parla)
        {
            srcAudio.clip = requests[Random.Range(0, requests.Length)];
            srcAudio.Play();
        }
    }

    public void RandomSatisfaction()
    {
        srcAudio.clip = satisfaction[Random.Range(0, satisfaction.Length)];
        srcAudio.Play();
    }

    public Richiesta GetCurrenteRequest()
    {
        return randomRichiesta;
    }

    /// <summary>
    /// Resets both request timers and draws a new wait, so the next request starts a full cycle.
    /// </summary>
    public void SolveRequest(sbyte punti)
    {
        timerWaitRichiesta = 0f;
        timerRichiesta = 0f;
        randomRichiesta = null;
        randTimerRichiesta = Random.Range(tempoRandomRichieste.x, tempoRandomRichieste.y);
        img.SetActive(false);
        Fumetto.sprite = null;
        reputation.Reputazionazione += punti;
    }

    public void Muori(sbyte punti, bool daSolo = false)
    {
        PuliziaKontatti c = GetComponent<PuliziaKontatti>();
        c.enabled = true;
        c.durataCadavere = durataCadavere;

        reputation.Reputazionazione += punti;

        Destroy(GetComponent<NavMeshAgent>());
        Destroy(GetComponent<Outline>());
        Destroy(camminata);
        // Removes the bubble's parent, taking the whole request UI with it.
        Destroy(img.transform.parent.gameObject);

        Rigidbody r = GetComponent<Rigidbody>();
        r.isKinematic = false;
        r.useGravity = true;
        // A kill from outside pushes along the target's first child's forward at 33; a timeout
        // death pushes the body backward at 25.
        if(!daSolo) r.AddForce(target.GetChild(0).forward * 33f, ForceMode.Impulse);
        else r.AddForce(transform.forward * -25f, ForceMode.Impulse);
        // Removing this component stops Update, so no timer runs on the corpse.
        Destroy(this);
    }
}
