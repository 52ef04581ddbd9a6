// Data that can deep-copy itself (the playbook and spawn editors duplicate entries).
public interface ICopyPaste
{
	T Duplicate<T>() where T : new();
	T Duplicate<T>(object src) where T : new();
	object Copy(object srcObj, object targetObj);
}
