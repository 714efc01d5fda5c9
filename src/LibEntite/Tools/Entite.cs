/*
 * Stores named values in a property bag whose values may themselves be Entite objects, so
 * slash-separated paths such as "a/b" reach nested bags. The public key-taking methods lowercase
 * the key; when it contains '/', they split it into a queue that the protected overloads consume
 * one segment at a time, recursing into child Entite objects. Typed reads convert stored values
 * and wrap conversion failures in ExceptionsEntite. The class can also dump its contents as
 * indented text and release COM references across a tree of entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using LibEntite.Trace_Exception;


namespace LibEntite.Tools
{
    public class Entite
    {
        /// <summary>
        /// Holds the properties, with keys lowercased when written through SetProp and values that
        /// may be null or a nested Entite; Map exposes this dictionary as-is.
        /// </summary>
        protected Dictionary<String, Object> m_mapProps;
        /// <summary>
        /// A plain key that is absent throws ERR_PROP_INTROUVABLE. Empty path segments are dropped,
        /// so "a//b" resolves the same as "a/b".
        /// </summary>
        public virtual object GetProp(String cle)
        {
            cle = cle.ToLower();

            if (cle.Contains('/'))
            {
                string[] nomsProps = cle.Split("/".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                Queue<String> chemin = new Queue<String>(nomsProps);
                return GetProp(chemin);
            }
            else
            {
                Object val;
                if (!m_mapProps.TryGetValue(cle, out val))
                    throw new ExceptionsEntite(CodeErreurEntite.ERR_PROP_INTROUVABLE, "Propriete " + cle + " inexistante.");
                return val;
            }

        }

        /// <summary>
        /// Consumes one segment per call: looks it up here, returns it if it was the last one,
        /// otherwise requires an Entite and passes the rest of the queue to it. Example:
        /// "patient/nom" reads "patient", then "nom" inside it.
        /// </summary>
        protected virtual Object GetProp(Queue<String> chemin)
        {
            String cle = chemin.Dequeue();
            Object val = GetProp(cle);

            if (chemin.Count == 0)
                return val;

            if (val.GetType() != typeof(Entite))
                throw new ExceptionsEntite(CodeErreurEntite.ERR_PROP_INTROUVABLE, "Sous-entite " + cle + " inexistante.");

            Entite ent = (Entite)val;
            return ent.GetProp(chemin);
        }

        public virtual T GetProp<T>(String cle)
        {
            T val;
            // A missing key throws here, outside the try, so it keeps ERR_PROP_INTROUVABLE instead
            // of becoming ERR_PROP_INVALIDE.
            Object obj = GetProp(cle);
            try
            {
                // When T is not Entite, a nested Entite is replaced by the text of its IUnknown
                // pointer before conversion.
                if (obj != null && obj is Entite && typeof(T) != typeof(Entite)) // pour eviter l'erreur async qui appelle ToString() en interne !
                    obj = Marshal.GetIUnknownForObject(obj).ToString();

                // Enums are parsed from the value's text, nullable targets are converted to their
                // underlying type, and other types go through Convert.ChangeType; any failure
                // becomes ERR_PROP_INVALIDE.
                if (typeof(T).IsEnum)
                    val = (T)Enum.Parse(typeof(T), obj.ToString());
                else if (Nullable.GetUnderlyingType(typeof(T)) != null)
                    val = (T)Convert.ChangeType(obj, Nullable.GetUnderlyingType(typeof(T)));
                else
                    val = (T)Convert.ChangeType(obj, typeof(T));
            }
            catch (Exception e)
            {
                throw new ExceptionsEntite(CodeErreurEntite.ERR_PROP_INVALIDE, "Propriete " + cle + " invalide. "+e);
            }
            return val;
        }

        /// <summary>
        /// Returns defVal on any failure, whether the key is missing or its value cannot be
        /// converted.
        /// </summary>
        public virtual T GetProp<T>(String cle, T defVal)
        {
            T val;
            try
            {
                val = GetProp<T>(cle);
            }
            catch (Exception)
            {
                val = defVal;
            }
            return val;
        }

        public virtual void SetProp(String cle, Object val)
        {
            cle = cle.ToLower();

            if (cle.Contains('/'))
            {
                String[] nomsProps = cle.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                Queue<String> chemin = new Queue<String>(nomsProps);
                SetProp(chemin, val);
            }
            else
            {
                // Removing first lets Add replace an existing value instead of throwing on a
                // duplicate key.
                if (Contient(cle))
                    m_mapProps.Remove(cle);
                m_mapProps.Add(cle, val);
            }

        }

        /// <summary>
        /// For an intermediate segment, reuses the child Entite or creates an empty one, stores it,
        /// then recurses. A value that cannot be read as an Entite is replaced by the new one.
        /// Example: SetProp("a/b", 5) ensures "a" holds an Entite and sets "b" to 5 inside it.
        /// </summary>
        protected virtual void SetProp(Queue<String> chemin, Object val)
        {
            String cle = chemin.Dequeue();

            if (chemin.Count > 0)
            {
                Entite ent = GetProp<Entite>(cle, new Entite());
                SetProp(cle, ent);
                ent.SetProp(chemin, val);
            }
            else
            {
                SetProp(cle, val);
            }
        }


        /// <summary>
        /// Joins the keys with ';' and drops the trailing separator, giving for example "a;b"; the
        /// result is empty when there are no properties.
        /// </summary>
        public String ListeProprietes
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (m_mapProps.Count != 0)
                {
                    foreach (String cle in m_mapProps.Keys)
                    {
                        sb.AppendFormat("{0};", cle);
                    }
                    sb.Remove(sb.Length - 1, 1);
                }
                return sb.ToString();
            }
        }


        public virtual object this[String cle]
        {
            get
            {
                return GetProp(cle);
            }
            set
            {
                SetProp(cle, value);
            }
        }

        /// <summary>
        /// Copies every entry of ent over this one, overwriting equal keys. Keys are taken as
        /// stored, and nested Entite values end up shared rather than copied; null is ignored.
        /// </summary>
        public void AjouterTout(Entite ent)
        {
            if (ent != null)
            {
                foreach (KeyValuePair<String, Object> item in ent.m_mapProps)
                {
                    if (Contient(item.Key))
                        m_mapProps.Remove(item.Key);
                    m_mapProps.Add(item.Key, item.Value);
                }
            }
        }

        public virtual bool Contient(String cle)
        {
            cle = cle.ToLower();

            if (!cle.Contains('/'))
                return m_mapProps.ContainsKey(cle);

            String[] nomsProps = cle.Split("/".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
            Queue<String> chemin = new Queue<String>(nomsProps);
            return Contient(chemin);

        }

        /// <summary>
        /// Returns true only when every segment resolves. A missing segment, a non-Entite
        /// intermediate or any exception gives false.
        /// </summary>
        protected virtual bool Contient(Queue<String> chemin)
        {
            try{
                String cle = chemin.Dequeue();
                Object val = GetProp(cle);

                if (chemin.Count == 0)
                    return true;

                if (val is Entite)
                {
                    Entite ent = (Entite)val;
                    return ent.Contient(chemin);
                }
            }catch(Exception){}

            return false;
        }

        public Dictionary<String, Object> Map
        {
            get { return m_mapProps; }
        }

        /// <summary>
        /// Produces an indented dump with a "# " prefix on each line; ToStringMinimum writes the
        /// same lines at level 0 with no prefix.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sbBilan = new StringBuilder();
            Ecrire(this, sbBilan, 2, "# ");
            return sbBilan.ToString();
        }

        public String ToStringMinimum()
        {
            StringBuilder sbBilan = new StringBuilder();
            Ecrire(this, sbBilan, 0, "");
            return sbBilan.ToString();
        }

        /// <summary>
        /// Releases children first when recursif is set, then calls Marshal.Release on the object's
        /// IUnknown until the returned count reaches zero. This includes the reference
        /// GetIUnknownForObject just added.
        /// </summary>
        public static void LibererEntite(Entite handle, bool recursif = true)
        {
            if (handle != null)
            {
                if (recursif)
                {
                    foreach (Object val in handle.Map.Values)
                    {
                        if (val != null && val is Entite)
                            LibererEntite((Entite)val,true);
                    }
                }

                IntPtr pIUnknown = Marshal.GetIUnknownForObject(handle);

                do
                {
                } while (Marshal.Release(pIUnknown) > 0);

            }
        }

        public Entite()
        {
            m_mapProps = new Dictionary<String, Object>();
        }

        /// <summary>
        /// Writes one line per entry: "key =&gt; null", "key = value", or "key =&gt;" followed by
        /// the child's entries one level deeper with the same prefix.
        /// </summary>
        private void Ecrire(Entite ent, StringBuilder sb, int niveau, String prefixe)
        {
                foreach(KeyValuePair<String,Object> item in ent.m_mapProps)
                {
                    if (item.Value == null)
                    {
                        sb.AppendFormat("{0}{1}{2} => null\n", Outils.Indent(niveau), prefixe, item.Key);
                    }
                    else if (item.Value is Entite)
                    {
                        sb.AppendFormat("{0}{1}{2} =>\n", Outils.Indent(niveau), prefixe, item.Key);
                        Ecrire((Entite)item.Value, sb, niveau + 1,prefixe);
                    }
                    else
                    {
                        sb.AppendFormat("{0}{1}{2} = {3}\n", Outils.Indent(niveau), prefixe, item.Key, item.Value);
                    }
                }
        }

    }
}
