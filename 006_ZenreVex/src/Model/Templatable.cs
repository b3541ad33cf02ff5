/*
 * Holds either a custom value or a reference by id to a shared Template stored in a repository.
 * Value resolves the template when TemplateId is nonzero and falls back to CustomValue if it is
 * not found. The repository is fetched once for each closed generic type, in the static
 * constructor.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class Templatable<T> : IHasIsDefault
    {
        /// <summary>
        /// Static, so there is one repository per T.
        /// </summary>
        static Repository<Template<T>> _templateRepository;

        [ProtoMember(1)]
        public T CustomValue { get; set; }

        [ProtoMember(2)]
        public int TemplateId { get; set; }

        public T Value
        {
            get
            {
                // Example: with TemplateId 7 and no template 7 in the repository, the getter
                // returns CustomValue.
                if (TemplateId != 0)
                {
                    var template = _templateRepository.GetById(TemplateId);
                    if (template != null)
                        return template.Value;
                }
                return CustomValue;
            }
        }

        public Templatable() { }

        public Templatable(T value)
        {
            CustomValue = value;
        }

        public void SetCustomValue(T value)
        {
            CustomValue = value;
            TemplateId = 0;
        }

        public bool IsDefault()
        {
            // Default means no template link, and a custom value that reports itself default or
            // equals default(T), such as null for reference types.
            return TemplateId == 0 &&
                (CustomValue is IHasIsDefault customValue && customValue.IsDefault() ||
                Equals(CustomValue, default(T)));
        }

        public bool IsValid()
        {
            // Valid when there is no template link or the linked id exists in the repository.
            return TemplateId == 0 || _templateRepository.Contains(TemplateId);
        }

        /// <summary>
        /// Runs before the first use of each Templatable&lt;T&gt;, so Workflow must already provide
        /// that repository by then.
        /// </summary>
        static Templatable()
        {
            _templateRepository = Workflow.Get<Repository<Template<T>>>();
        }
    }

    [ProtoContract]
    public class Template<T> : MultiEntity
    {
        [ProtoMember(1)]
        public T Value;

        public Template() { }

        public Template(T value)
        {
            Value = value;
        }
    }
}
